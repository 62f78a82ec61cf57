/*
 * Reads and writes public members of a configuration object by name through reflection, converting
 * text to the member's type on write. Set walks a dotted key one segment at a time, descending
 * into the current value of each named property or field, and assigns only at the last segment.
 * Get and GetAll read one level only, from the object itself, and return values without conversion
 * back to any particular format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace ValvaTec.Common
{
    // Find field or property by string key and maniplate it.
    public class ConfigBase
    {
        // Example: Set("Search.Filter.UsageLast90DaysMoreThan.YearMonthText", "2016/7");
        // If property name does not found, return false.
        // If cannot conver 'value' to the sprcified type, it may throw exception.
        public bool Set(string key, string value)
        {
            // Starts the walk at this object; members are looked up on its runtime type, so
            // members declared in derived classes are found too.
            return Set (this, key, value);
        }

        bool Set(object obj, string key, string value)
        {
            // Empty segments are dropped, so "A..B" is treated as "A.B".
            var fieldName = key.Split (new[]{ '.' }, StringSplitOptions.RemoveEmptyEntries);

            // assume property
            if (fieldName.Length > 1)
            {
                var head = fieldName [0];
                // Example: "Search.Filter.YearMonthText" gives head "Search" and tail
                // "Filter.YearMonthText"; each recursive call peels one more segment until a
                // single name remains.
                var tail = string.Join (".", fieldName.ToList().Skip (1));

                // GetProperty and GetField match public members by exact case, so "search" does
                // not find "Search".
                var pi = obj.GetType().GetProperty (head);
                if (pi != null)
                {
                    return Set (pi.GetValue (obj, null), tail, value);
                }

                // A property wins over a field of the same name; the field is tried only when no
                // property matched.
                var fi = obj.GetType().GetField (head);
                if (fi != null)
                {
                    return Set (fi.GetValue (obj), tail, value);
                }
                return false;
            }

            PropertyInfo pi2 = null;
            FieldInfo fi2 = null;
            Type type = null;
            object val = null;

            pi2 = obj.GetType ().GetProperty (key);
            if (pi2 != null)
            {
                type = pi2.PropertyType;
            }
            else
            {
                fi2 = obj.GetType ().GetField (key);
                if (fi2 != null)
                {
                    type = fi2.FieldType;
                }
            }

            // Text is parsed with the invariant culture, so "1.5" means one and a half on any
            // machine, and bool goes through StringExtensions.IsTrue rather than bool.Parse. A
            // member type not listed here leaves val null.
            if (type != null)
            {
                if (type == typeof (string))
                {
                    val = value;
                }
                else if (type == typeof (int))
                {
                    val = Convert.ToInt32 (value, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (type == typeof (long))
                {
                    val = Convert.ToInt64 (value, CultureInfo.InvariantCulture);
                }
                else if (type == typeof(float))
                {
                    val = Convert.ToSingle (value, CultureInfo.InvariantCulture);
                }
                else if (type == typeof (double))
                {
                    val = Convert.ToDouble (value, CultureInfo.InvariantCulture);
                }
                else if (type == typeof (bool))
                {
                    val = StringExtensions.IsTrue (value);
                }
                else if (type == typeof (DateTime))
                {
                    val = DateTime.Parse (value, CultureInfo.InvariantCulture);
                }
            }

            if (pi2 != null)
            {
                // Conversion has already run, so a parse failure throws before the member changes.
                pi2.SetValue (obj, val, null);
                return true;
            }

            if (fi2 != null)
            {
                fi2.SetValue (obj, val);
                return true;
            }

            return false;
        }

        public string Get(string key)
        {
            object ret = null;
            var pi = GetType ().GetProperty (key);
            if (pi != null)
            {
                ret = pi.GetValue (this, null);
            }
            else
            {
                var fi = GetType ().GetField (key);
                if (fi != null)
                {
                    ret = fi.GetValue (this);
                }
            }
            // A missing member and a null value both come back as an empty string, never as null.
            return (ret != null ? ret.ToString () : null) ?? "";
        }

        public Dictionary<string, object> GetAll()
        {
            var type = GetType ();

            var properties = from pi in type.GetProperties () select new {Name = pi.Name, Value = pi.GetValue(this, null)};
            var fields = from fi in type.GetFields () select new {Name = fi.Name, Value = fi.GetValue(this)};
            // Property and field entries are merged and keyed by member name; values stay raw
            // objects rather than the strings Get returns.
            var props = properties.Union (fields);
            return props.ToDictionary (ks => ks.Name, vs => vs.Value);
        }
    }
}
