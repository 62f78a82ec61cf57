using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonPath
{
    /// <summary>
    /// A JSON value: Empty, Int (long), Float (double), String, Bool, List or Dictionary. Reading a
    /// missing member or index gives an Empty node, so paths can be chained without checks.
    /// </summary>
    public class Node
    {
        public enum Type
        {
            Empty,
            Int,
            Float,
            String,
            Bool,
            List,
            Dictionary
        }

        public Type NodeType { get; private set; }

        /// <summary>The long, double, string or bool of a value node; the List or Dictionary of a container.</summary>
        public object Value { get; set; }

        public Node(string json)
        {
            var node = Deserializer.FromJson(json);
            NodeType = node.NodeType;
            Value = node.Value;
        }

        public Node(Type type) : this(type, null)
        {
        }

        public Node(Type type, object value)
        {
            NodeType = type;
            // A null value gives a new empty collection, so a container made here has a List or
            // Dictionary to read.
            if (type == Type.List)
            {
                Value = value ?? new List<Node>();
            }
            else if (type == Type.Dictionary)
            {
                Value = value ?? new Dictionary<string, Node>();
            }
            else if (type == Type.Int && value != null)
            {
                // Any IConvertible is coerced with the invariant culture. The string "42" gives
                // 42L, and the double 4.5 rounds to even, giving 4.
                Value = Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            else if (type == Type.Float && value != null)
            {
                Value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            else
            {
                // String, Bool and Empty keep the value as given, unconverted.
                Value = value;
            }
        }

        public bool IsList => NodeType == Type.List;
        public bool IsDictionary => NodeType == Type.Dictionary;

        /// <summary>
        /// Null when the node is not that kind of container.
        /// </summary>
        public List<Node> List => Value as List<Node>;
        public Dictionary<string, Node> Dictionary => Value as Dictionary<string, Node>;

        /// <summary>
        /// For other kinds these give a new empty collection that is not stored, so adding to it
        /// leaves the node unchanged.
        /// </summary>
        public List<Node> AsList => List ?? new List<Node>();
        public Dictionary<string, Node> AsDictionary => Dictionary ?? new Dictionary<string, Node>();
        public object AsObject => Value;

        public string AsString
        {
            get
            {
                // Null for Empty. Containers come back as compact JSON, and true gives "True".
                if (Value == null)
                {
                    return null;
                }
                if (IsList || IsDictionary)
                {
                    return ToJson();
                }
                return Convert.ToString(Value, CultureInfo.InvariantCulture);
            }
        }

        public int Count => IsList ? List.Count : IsDictionary ? Dictionary.Count : 0;

        public Node this[string key]
        {
            get
            {
                Node node;
                // A null key, a missing key or a stored null gives a new Empty node that is not
                // stored, so nothing set on it reaches this dictionary.
                if (IsDictionary && key != null && Dictionary.TryGetValue(key, out node) && node != null)
                {
                    return node;
                }
                return new Node(Type.Empty);
            }
        }

        public Node this[int index]
        {
            get
            {
                // A negative or too large index gives Empty, not an exception.
                if (IsList && index >= 0 && index < List.Count && List[index] != null)
                {
                    return List[index];
                }
                return new Node(Type.Empty);
            }
        }

        public string ToJson()
        {
            return ToJson(false, false);
        }

        /// <summary>Line breaks put each member on its own line; indent indents them by nesting level.</summary>
        public string ToJson(bool indent, bool lineBreaks)
        {
            using (var text = new System.IO.StringWriter(CultureInfo.InvariantCulture))
            using (var writer = new JsonTextWriter(text))
            {
                // Json.NET uses Indentation only with Formatting.Indented. So indent without
                // lineBreaks changes nothing, and lineBreaks alone puts members on their own lines
                // with no indent.
                writer.Formatting = lineBreaks ? Formatting.Indented : Formatting.None;
                writer.Indentation = indent ? 2 : 0;
                ToToken().WriteTo(writer);
                writer.Flush();
                return text.ToString();
            }
        }

        private JToken ToToken()
        {
            switch (NodeType)
            {
                case Type.List:
                    // Null entries are written as JSON null, as is an Empty node.
                    return new JArray(List.Select(x => x == null ? JValue.CreateNull() : x.ToToken()));
                case Type.Dictionary:
                    var obj = new JObject();
                    foreach (var kv in Dictionary)
                    {
                        obj[kv.Key] = kv.Value == null ? JValue.CreateNull() : kv.Value.ToToken();
                    }
                    return obj;
                case Type.Empty:
                    return JValue.CreateNull();
                default:
                    // A value node whose Value is null is written as null too.
                    return new JValue(Value);
            }
        }

        public static explicit operator string(Node node)
        {
            return node?.AsString;
        }

        public static implicit operator Node(int value) { return new Node(Type.Int, value); }
        public static implicit operator Node(long value) { return new Node(Type.Int, value); }
        /// <summary>
        /// The float is widened to double, so 0.1f is stored as 0.10000000149011612.
        /// </summary>
        public static implicit operator Node(float value) { return new Node(Type.Float, value); }
        public static implicit operator Node(double value) { return new Node(Type.Float, value); }
        public static implicit operator Node(bool value) { return new Node(Type.Bool, value); }
        /// <summary>
        /// A null string gives an Empty node, which writes as null and reads back as a null
        /// AsString.
        /// </summary>
        public static implicit operator Node(string value) { return new Node(value == null ? Type.Empty : Type.String, value); }
    }
}
