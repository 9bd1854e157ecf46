/*
 * Event data for an ad that failed to load, carrying the failure message as a settable string.
 */
using System;

namespace GoogleMobileAds.Api {
    public class AdFailedToLoadEventArgs : EventArgs {
        public string Message { get; set; }
    }
}
