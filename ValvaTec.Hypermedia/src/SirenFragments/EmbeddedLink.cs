/*
 * Sub-entity that only points to another resource: its href and media type sit on top of the
 * shared entity fields.
 */
using System;
using JsonPath;

namespace ValvaTec.Hypermedia.SirenFragments
{
    public class EmbeddedLink : Entity
    {
        public EmbeddedLink(Node node) : base(node)
        {
            HRef = new Uri(node["href"].AsString, UriKind.RelativeOrAbsolute);
            MediaType = node["type"].AsString;
        }

        public Uri HRef { get; set; }
        public string MediaType { get; set; }
    }
}
