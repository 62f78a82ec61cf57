namespace ValvaTec.Common
{
    public static class StringExtensions
    {
        /// <summary>"true", "yes", "on" and "1" in any case are true; anything else is false.</summary>
        public static bool IsTrue(this string value)
        {
            switch ((value ?? "").Trim().ToLowerInvariant())
            {
                case "true":
                case "yes":
                case "on":
                case "1":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>A text longer than length is cut to length, its end replaced by suffix.</summary>
        public static string Truncate(this string value, int length, string suffix)
        {
            if (value == null || value.Length <= length)
            {
                return value;
            }
            suffix = suffix ?? "";
            return value.Substring(0, System.Math.Max(0, length - suffix.Length)) + suffix;
        }

        /// <summary>Line breaks written as \r and \n, so that a text stays on one log line.</summary>
        public static string EscapeLF(this string value)
        {
            return value?.Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }
}
