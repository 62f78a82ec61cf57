/*
 * Reads the fields of a Siren action into Field objects with name, class, type, value and title.
 */
using JsonPath;

namespace ValvaTec.Hypermedia.SirenFragments
{
    public class Fields : System.Collections.Generic.List<Field>
    {
        public Fields(Node node)
        {
            foreach (var e in node["fields"].AsList)
            {
                Add(new Field(e));
            }
        }
    }


    public class Field
    {
        public Field(Node node)
        {
            Name   = (string) node["name"];
            Class  = new Classification(node);
            Type   = node["type"].AsString;
            // Value is kept as whatever object the node returns, with no conversion.
            Value  = node["value"].AsObject;
            Title  = node["title"].AsString;

            // A missing or empty type becomes text, e.g. {"name":"qty"} yields Type text.
            if (string.IsNullOrEmpty(Type))
                Type = "text";
        }

        public string           Name      { get; set; }
        public Classification   Class     { get; set; }
        public string           Type      { get; set; }
        public object           Value     { get; set; }
        public string           Title     { get; set; }
    }
}
