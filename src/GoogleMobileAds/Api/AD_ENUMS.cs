/*
 * Ad library enums: Gender counts up from Unknown = 0 (Male is 1, Female is 2), and NativeAdType
 * has only CustomTemplate.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown = 0,
        Male,
        Female
    };

    /// <Summary>
    /// Native ad types supported.
    /// </Summary>
    public enum NativeAdType
    {
        /// <Summary>
        /// Native ad with a custom Google rendered template.
        /// </Summary>
        CustomTemplate,
    };
}
