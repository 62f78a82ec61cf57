/*
 * Collects a node's class array into a list of strings.
 */
using System.Collections.Generic;
using JsonPath;


namespace ValvaTec.Hypermedia.SirenFragments
{
    public class Classification : List<string>
    {
        public Classification(Node node)
        {
            foreach (var cls in node["class"].AsList)
            {
                Add(cls.AsString);
            }
        }

        /// <summary>
        /// Yields the first class, e.g. ["order","paid"] gives order; with no classes it falls back
        /// to the list type name.
        /// </summary>
        public override string ToString()
        {
            if(Count>0)
                return this[0];

            return base.ToString();
        }
    }
}
