/*
 * Header set preset with the Siren accept type, the UI culture language and the SDK user agent;
 * With adds or replaces one header and returns the same instance for chaining.
 */
using System.Globalization;
using ValvaTec.Hypermedia.WebAccess;

namespace ValvaTec.Hypermedia
{
    public class ValvaTecDefaultHeader : HttpHeaders
    {
        public ValvaTecDefaultHeader()
        {
            this["Accept"] = "application/vnd.siren+json";
            // Captured once here, though CreateWebClient replaces Accept-Language with the culture
            // that is current at each request.
            this["Accept-Language"] = CultureInfo.CurrentUICulture.Name;
            this["User-Agent"] = "ValvaTec SDK Version 1.0";
        }

        public ValvaTecDefaultHeader With( string key, string value)
        {
            this[key] = value;
            return this;
        }
    }
}
