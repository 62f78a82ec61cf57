/*
 * One Siren link: its relations, classes, target and title.
 */
using System;
using JsonPath;

namespace ValvaTec.Hypermedia.SirenFragments
{
    public class Link
    {
        public Link(Node node)
        {
            Class    = new Classification(node);
            Relation = new Relations(node);
            // Relative hrefs stay relative URIs; nothing resolves them against a base address.
            HRef     = new Uri(node["href"].AsString, UriKind.RelativeOrAbsolute);
            Title    = node["title"].AsString;
        }
        public Classification Class { get; set; }
        public Relations Relation   { get; set; }
        public Uri HRef             { get; set; }
        public string Title         { get; set; }
    }
}
