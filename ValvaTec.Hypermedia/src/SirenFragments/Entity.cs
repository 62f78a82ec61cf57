/*
 * Base for sub-entities, holding the rel, properties, classes and title that every kind shares.
 */
using JsonPath;

namespace ValvaTec.Hypermedia.SirenFragments
{
    public class Entity
    {
        /// <summary>
        /// Protected, so entities are only created as EmbeddedLink or EmbeddedRepresentation.
        /// </summary>
        protected Entity(Node node)
        {
            Relation = new Relations(node);
            Properties = new Properties(node);
            Class = new Classification(node);
            Title = node["title"].AsString;
        }

        public Relations Relation { get; set; }
        public Properties Properties { get; set; }
        public Classification Class { get; set; }
        public string Title { get; set; }
    }
}
