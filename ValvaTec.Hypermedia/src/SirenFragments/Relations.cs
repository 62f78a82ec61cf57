/*
 * Collects the rel array of a link or entity into a list of strings that lookups compare exactly.
 */
using JsonPath;

namespace ValvaTec.Hypermedia.SirenFragments
{
    public class Relations : System.Collections.Generic.List<string>
    {
        public Relations(Node node)
        {
            foreach (var rel in node["rel"].AsList)
            {
                Add(rel.AsString);
            }
        }
    }
}
