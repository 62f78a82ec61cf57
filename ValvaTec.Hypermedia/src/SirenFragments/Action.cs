/*
 * Reads a Siren actions array into Action objects and finds one by name ignoring case; each Action
 * holds the target, method, media type and fields an executor needs.
 */
using System;
using JsonPath;

namespace ValvaTec.Hypermedia.SirenFragments
{
    public class Actions : System.Collections.Generic.List<Action>
    {
        public Actions(Node node)
        {
            foreach (var e in node["actions"].AsList)
            {
                Add(new Action(e));
            }
        }

        /// <summary>
        /// Returns the first match under the invariant culture ignoring case, so "Add-Item" finds
        /// "add-item"; returns null when nothing matches.
        /// </summary>
        public Action FromName(string name)
        {
            foreach (var action in this)
            {
                if (action.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return action;
                }
            }
            return null;
        }
    }

    public class Action
    {
        public Action(Node node)
        {
            Name   = (string) node["name"];
            Class  = new Classification(node);
            // A missing method defaults to GET; a present one is parsed ignoring case, so "POST"
            // becomes Post, while a name outside the enum makes Enum.Parse throw.
            Method = node["method"].Value != null ? (HttpMethod) Enum.Parse(typeof(HttpMethod), node["method"].AsString,true) : HttpMethod.Get;

            // RelativeOrAbsolute accepts both kinds of href; a relative one is not resolved
            // against the document here.
            HRef   = new Uri(node["href"].AsString, UriKind.RelativeOrAbsolute);
            Title  = node["title"].AsString;
            // A missing type defaults to form URL encoding.
            Type   = node["type"].Value != null ? new EncodingType(node["type"].AsString) : EncodingType.FormUrlEncoded;
            Fields = new Fields(node);
        }

        public string          Name    { get; set; }
        public Classification  Class   { get; set; }
        public HttpMethod      Method  { get; set; }
        public Uri             HRef    { get; set; }
        public string          Title   { get; set; }
        public EncodingType    Type    { get; set; }
        public Fields          Fields  { get; set; }
    }

    /// <summary>
    /// Methods an action may carry; the JSON string is mapped onto these by name.
    /// </summary>
    public enum HttpMethod
    {
        Get,
        Post,
        Put,
        Delete,
        Patch
    }
}
