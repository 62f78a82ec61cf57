/*
 * Copies the properties object into a dictionary of plain values keyed by property name.
 */
using JsonPath;

namespace ValvaTec.Hypermedia.SirenFragments
{
    public class Properties : System.Collections.Generic.Dictionary<string,object>
    {
        public Properties(Node node)
        {
            foreach (var e in node["properties"].AsDictionary)
            {
                Add(e.Key, e.Value.Value);
            }
        }
    }
}
