/*
 * List of a document's links with lookups by relation.
 */
using JsonPath;

namespace ValvaTec.Hypermedia.SirenFragments
{
    public class Links : System.Collections.Generic.List<Link>
    {
        public Links(Node node)
        {
            foreach (var e in node["links"].AsList)
            {
                Add(new Link(e));
            }
        }

        public Link Self()
        {
            return FromRelation("self");           
        }

        /// <summary>
        /// Returns the first link whose rel list contains rel exactly, case included, or null; Self
        /// is this lookup with "self".
        /// </summary>
        public Link FromRelation(string rel)
        {
            foreach (var link in this)
            {
                if (link.Relation.Contains(rel))
                {
                    return link;
                }
            }
            return null;
        }
    }
}
