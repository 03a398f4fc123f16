// Stand-in for the Google Mobile Ads SDK's ad request: the stand-in's ads play the same whatever it holds.

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            // Network extras, such as "npa" = "1" for non-personalised ads, change nothing here.
            public Builder AddExtra(string key, string value)
            {
                return this;
            }

            // Test devices change nothing here: every ad of the stand-in is a test ad.
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
