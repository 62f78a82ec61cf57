using System;
using System.Linq;

namespace ValvaTec.Hypermedia {
    public static class UriExtensions {
        public static Uri Append(this Uri uri, params string[] paths)
        {
            // AbsoluteUri includes any query and fragment, so segments are appended after them.
            return new Uri(paths.Aggregate(uri.AbsoluteUri, (current, path) => $"{current.TrimEnd('/')}/{path.TrimStart('/')}"));
        }
    }
}
