/*
 * Plain data holders: a whitelist holds entries pairing a Regex string with a Domain string, and
 * its list starts empty, not null.
 */
using System.Collections.Generic;

namespace ValvaTec.Common
{
    public class WhitelistEntry
    {
        public string Regex;
        public string Domain;
    }

    public class WhitelistModel
    {
        public List<WhitelistEntry> List = new List<WhitelistEntry>();
    }
}
