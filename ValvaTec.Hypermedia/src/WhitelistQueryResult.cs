/*
 * Extracts the self link and the entities classed WhitelistEntry from a whitelist Siren response.
 */
using System;
using ValvaTec.Hypermedia.WebAccess;
using ValvaTec.Hypermedia.SirenFragments;

namespace ValvaTec.Hypermedia
{
    public class WhitelistQueryResult : HypermediaObject
    {
        public WhitelistQueryResult(Siren siren) : base(siren)
        {
            // Null when the document has no self link.
            Self = Siren.Links.Self();
            WhitelistEntries = new Entities();
            foreach(var e in Siren.Entities)
            {
                // The class match is exact and case-sensitive, and the entries keep document
                // order.
                if (e.Class.Contains("WhitelistEntry"))
                {
                    WhitelistEntries.Add(e);                
                }
            }
        }

        public Link Self { get; }
        public Entities WhitelistEntries { get; }
    }
}
