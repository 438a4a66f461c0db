#region Using Directives

using System.Xml;

using Shared.Common.Services;
using Shared.Common.Utilities.Interfaces;
using Shared.DataContracts.OfferServiceBLL.Interfaces;

#endregion

namespace OfferServiceBLL.Interfaces
{
    /// <summary>
    /// Holds translated strings and replaces static-resource keys in text with their translations.
    /// </summary>
    public interface IResourceManager
    {
        void AddResource(string key, string value);

        /// <summary>
        /// Returns the replaced text. The ref overload below updates the caller's string in place.
        /// </summary>
        string FindStaticResourceAndReplace(string value);

        void FindStaticResourceAndReplace(ref string value);

        /// <summary>
        /// to find static resource
        ///     -     returning translated string if exists
        /// </summary>
        /// <param
        ///     name="key">Resource key</param>
        /// <param
        ///     name="value">Resource value</param>
        /// <returns>bool, to check if resource exists</returns>
        bool TryGetResourceValue(string key, out string value);

        /// <summary>
        /// Loads the global external translations named by the bundle info.
        /// </summary>
        void LoadGlobalExternalFromBundleInfo(IBundleInfo bundleInfo);

        /// <summary>
        /// to load global dynamic resource xml.
        /// useful for load external translation
        /// </summary>
        /// <param name="externalResourcePath">dynamic external translation</param>
        /// <param name="defaultLanguage">default language</param>
        void LoadGlobalExternalDictionary(string externalResourcePath, string defaultLanguage);

        /// <summary>
        /// to load current page resource dictionary
        /// </summary>
        /// <param
        ///     name="pageConfig">Page config with translation</param>
        /// <param
        ///     name="defaultLanguage">default language</param>
        void LoadCurrentPageResourceDictionary(XmlNode pageConfig, string defaultLanguage);
    }
}
