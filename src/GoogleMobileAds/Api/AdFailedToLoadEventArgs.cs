namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Android ad failed to load event args.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the load failure message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
    }
}
