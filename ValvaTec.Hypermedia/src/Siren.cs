/*
 * Parses a Siren JSON document into its properties, classes, title, sub-entities, links and
 * actions; each fragment reads its own key from the same root node.
 */
using JsonPath;
using ValvaTec.Hypermedia.SirenFragments;

namespace ValvaTec.Hypermedia
{
    public class Siren
    {
        public Siren(string json)
        {
            // Any exception from parsing reaches the caller; inside SirenHttpResolver.Resolve it
            // is caught by ExecuteWebRequest and becomes a Problem.
            var document = new Node(json);

            Properties = new Properties(document);
            Class      = new Classification(document);
            Title      = document["title"].AsString;
            Entities   = new Entities(document);
            Links      = new Links(document);
            Actions    = new Actions(document);
        }

        public Properties Properties     { get; set; }
        public Classification Class      { get; set; }
        public string Title              { get; set; }
        public Entities Entities         { get; set; }
        public Links Links               { get; set; }
        public Actions Actions           { get; set; }

        public override string ToString()
        {
            // Uses the first class name, e.g. classes ["order","paid"] print as order.
            if (Class != null)
                return Class.ToString();

            return base.ToString();
        }
    }
}
