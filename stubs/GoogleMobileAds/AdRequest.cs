// Stand-in for the Google Mobile Ads SDK's ad request: keeps what the game put in it.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        /// <summary>
        /// The request the last LoadAd of any ad was given, null before the first.
        /// </summary>
        public static AdRequest LastLoaded { get; internal set; }

        private AdRequest(Dictionary<string, string> extras)
        {
            Extras = extras;
        }

        // Network extras, such as "npa" = "1" for non-personalised ads.
        public Dictionary<string, string> Extras { get; private set; }

        public class Builder
        {
            private readonly Dictionary<string, string> extras = new Dictionary<string, string>();

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            // Test devices change nothing here: every ad of the stand-in is a test ad.
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(new Dictionary<string, string>(extras));
            }
        }
    }
}
