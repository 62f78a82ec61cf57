using System;
using ValvaTec.Hypermedia;
using ValvaTec.Hypermedia.WebAccess;

namespace ValvaTec.SDK
{
    /// <summary>
    /// An offer API (Dalrotia or Brabeza style) that answers shop pages with offers.
    /// </summary>
    public class ItemSource
    {
        public class ConfigSet
        {
            public Uri OfferApiUrl { get; set; }
            public ISirenResolver Resolver { get; set; }
            public IOfferQueryClientQueryStringBuilder QueryStringBuilder { get; set; }
        }
    }

    /// <summary>
    /// The list of shop sites that an offer API serves.
    /// </summary>
    public class WhiteList
    {
        public class ConfigSet
        {
            public Uri WhitelistApiUrl { get; set; }
            public ISirenResolver Resolver { get; set; }
            public IWhitelistClientQueryStringBuilder QueryStringBuilder { get; set; }
        }
    }

    /// <summary>
    /// The fake item source of the demo mode (ItemSourceName "Ciuvo").
    /// </summary>
    public class CiuvoItemSource
    {
        public class Settings
        {
        }
    }

    public class CiuvoWhiteList
    {
        public class Settings
        {
        }
    }
}
