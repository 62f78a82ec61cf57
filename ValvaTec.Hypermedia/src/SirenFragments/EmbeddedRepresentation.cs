/*
 * Full sub-entity that carries its own links and actions, plus nested entities when the JSON has
 * them.
 */
using JsonPath;

namespace ValvaTec.Hypermedia.SirenFragments
{
    public class EmbeddedRepresentation : Entity
    {
        public EmbeddedRepresentation(Node node) : base(node)
        {
            // Entities stays null when the key is absent, so callers must check it; Links and
            // Actions are always built.
            if (node["entities"].Value != null)
            {
                Entities = new Entities(node);
            }
            Links = new Links(node);
            Actions = new Actions(node);
        }

        public Entities Entities { get; set; }
        public Links Links { get; set; }
        public Actions Actions { get; set; }
    }
}
