using System;
using System.Linq;

namespace ValvaTec.Hypermedia {
    public static class UriExtensions {
        public static Uri Append(this Uri uri, params string[] paths)
        {
            // Segments go to the path; any query and fragment stay behind them.
            return new Uri(paths.Aggregate(uri.GetLeftPart(UriPartial.Path), (current, path) => $"{current.TrimEnd('/')}/{path.TrimStart('/')}") + uri.Query + uri.Fragment);
        }
    }
}
