namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Event arguments passed when native custom templates are downloaded.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the native ad type of the new template ad.
        /// </summary>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
