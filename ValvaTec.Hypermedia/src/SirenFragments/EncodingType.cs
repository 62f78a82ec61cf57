/*
 * Wraps a media type string and offers the three types that actions use.
 */
namespace ValvaTec.Hypermedia.SirenFragments
{
    public class EncodingType
    {
        public EncodingType(string value)
        {
            Value = value;
        }

        /// <summary>
        /// There is no equality override, so comparing with these instances checks the reference;
        /// for a type parsed from JSON, compare Value.
        /// </summary>
        public static EncodingType Json                 = new EncodingType("application/json");
        public static EncodingType Siren                = new EncodingType("application/vnd.siren+json");
        public static EncodingType FormUrlEncoded       = new EncodingType("application/x-www-form-urlencoded");

        public string Value { get; private set; }
    }
}
