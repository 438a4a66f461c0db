using System;

namespace OfferServiceBLL
{
    /// <summary>
    /// Type, used to determine how to look for an installed offer.
    /// </summary>
    enum OfferInstallationVerificationType
    {
        /// <summary>
        /// Ways to detect an installed offer: Add/Remove Programs, extension, file, or registry
        /// key.
        /// </summary>
        AddRemoveProgram, Extension, File, RegistryKey
    }
}
