using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Defines a Google rendered custom native template ad client.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Returns the app's custom native ad's template ID.
        /// </summary>
        string GetTemplateId();

        /// <summary>
        /// Returns the byte array for the given key.
        /// </summary>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Returns the list of available asset names that have been configured.
        /// </summary>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Returns the string value for the given key.
        /// </summary>
        string GetText(string key);

        /// <summary>
        /// Performs a click action for the given asset name.
        /// </summary>
        void PerformClick(string assetName);

        /// <summary>
        /// Records an impression to AdMob.
        /// </summary>
        void RecordImpression();
    }
}
