using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonPath
{
    public class Deserializer
    {
        public class Options
        {
        }

        /// <summary>
        /// Null or empty text gives an Empty node rather than throwing; malformed JSON still throws.
        /// Date-like strings stay strings. The options argument is not read.
        /// </summary>
        public static Node FromJson(string json, Options options = null)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new Node(Node.Type.Empty);
            }

            object obj = JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            return NodeFromJsonObject(obj);
        }

        private static Node NodeFromJsonObject(object obj)
        {
            if (obj == null)
            {
                return new Node(Node.Type.Empty);
            }

            // numbers, bools, strings
            var jsonValue = obj as JValue;
            if (jsonValue != null)
            {
                switch (jsonValue.Type)
                {
                    case JTokenType.Comment:
                        return new Node(Node.Type.Empty);

                    case JTokenType.Null:
                        return new Node(Node.Type.Empty);

                    case JTokenType.Integer:
                        // An integer beyond the long range comes as a BigInteger and is kept as a Float.
                        if (!(jsonValue.Value is long))
                            return new Node(Node.Type.Float) { Value = (double)jsonValue };
                        return new Node(Node.Type.Int) { Value = (long)jsonValue.Value };

                    case JTokenType.Float:
                        return new Node(Node.Type.Float) { Value = (double)jsonValue.Value };

                    case JTokenType.String:
                        return new Node(Node.Type.String) { Value = (string)jsonValue.Value };

                    case JTokenType.Boolean:
                        return new Node(Node.Type.Bool) { Value = (bool)jsonValue.Value };

                    case JTokenType.Undefined:
                        return new Node(Node.Type.Empty);

                    // Guid and Uri tokens keep their text form as strings.
                    case JTokenType.Guid:
                        return new Node(Node.Type.String) { Value = jsonValue.Value.ToString() };

                    case JTokenType.Uri:
                        return new Node(Node.Type.String) { Value = jsonValue.Value.ToString() };

                    default:
                        // Date, Bytes, Raw and TimeSpan tokens land here; parsing with
                        // DateParseHandling.None keeps date-like strings as String tokens.
                        throw new Exception($"Json.NET JToken.Type={jsonValue.Type} not supported");
                }
            }

            // arrays, objects
            var jsonArray = obj as JArray;
            if (jsonArray != null)
            {
                var node = new Node(Node.Type.List);
                foreach (var newObj in jsonArray)
                {
                    // Recurses once per nesting level and keeps element order.
                    node.List.Add(NodeFromJsonObject(newObj));
                }
                return node;
            }

            var jsonObject = obj as JObject;
            if (jsonObject != null)
            {
                var node = new Node(Node.Type.Dictionary);
                foreach (var kvp in jsonObject)
                {
                    // Keys within a JObject are unique, so Add meets no duplicate here.
                    node.Dictionary.Add(kvp.Key, NodeFromJsonObject(kvp.Value));
                }
                return node;
            }

            // skip unknown types
            return new Node(Node.Type.Empty);
        }
    }
}
