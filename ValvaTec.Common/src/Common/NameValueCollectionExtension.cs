using System.Collections.Specialized;
using System.Linq;
using System.Web; // HttpUtility

namespace ValvaTec.Common
{
	public static class NameValueCollectionExtension
	{
		// This method is to be used instead of HttpValueCollection.ToString()
		// because ToString() requires HttpResponse object.
		public static string ToQueryString(this NameValueCollection collection)
		{
			// A key with several values yields one pair per value, for example "a=1&a=2".
			// UrlEncode turns spaces into '+'.
			var items = from key in collection.AllKeys
			            from value in collection.GetValues(key)
			                select string.Format("{0}={1}", HttpUtility.UrlEncode(key), HttpUtility.UrlEncode(value));
			return string.Join("&", items.ToArray());
		}
	}
}
