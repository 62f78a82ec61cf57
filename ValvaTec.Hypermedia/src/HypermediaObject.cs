/*
 * Base wrapper around a parsed Siren document that exposes its properties and, after an HTTP
 * resolve, the response info.
 */
using JsonPath;
using ValvaTec.Common;
using ValvaTec.Hypermedia.SirenFragments;

namespace ValvaTec.Hypermedia
{
    public class HypermediaObject
    {
        public HypermediaObject(Siren siren)
        {
            Siren = siren;
            // Shares the Siren's own dictionary object, so changes to its contents show through
            // both.
            Properties = siren.Properties;
        }

        public Properties Properties { get; set; }
        protected Siren Siren           { get; }
        public HttpInfo Info         { get; set; }
    }
}
