/*
 * List of sub-entities that sorts each JSON entry into a link or an embedded representation and
 * filters them by rel.
 */
using JsonPath;

namespace ValvaTec.Hypermedia.SirenFragments
{
    public class Entities : System.Collections.Generic.List<Entity>
    {
        public Entities()
        {
        }

        public Entities(Node node)
        {
            foreach (var e in node["entities"].AsList)
            {
                // An entry with an href becomes an embedded link, as Siren defines it; any other
                // entry becomes an embedded representation.
                if (e["href"].Value != null)
                {
                    Add(new EmbeddedLink(e));
                }
                else
                {
                    Add(new EmbeddedRepresentation(e));
                }
            }
        }

        /// <summary>
        /// Returns a new list that may be empty but is never null; rel must match exactly, case
        /// included.
        /// </summary>
        public Entities FromRelation(string rel)
        {
            var result = new Entities();
            foreach (var entity in this)
            {
                if (entity.Relation.Contains(rel))
                {
                    result.Add(entity);
                }
            }
            return result;
        }
    }
}
