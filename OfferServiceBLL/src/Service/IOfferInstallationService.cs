/*
 * Declares offer installation from a list of install data and a wizard configuration, optionally
 * sending rejection reasons, with a string result. It also exposes string-keyed dictionaries of
 * asynchronous offer tasks and completion waits.
 */
using OfferServiceBLL.WizardFramework;
using Shared.DataContracts.OfferServiceBLL.Models;
using System;
using System.Collections.Generic;

namespace OfferServiceBLL.Service
{
    public interface IOfferInstallationService
    {
        string Install(List<OfferInstallData> offersInstallData, WizardConfig wizardConfig);
        string Install(List<OfferInstallData> offersInstallData, WizardConfig wizardConfig, bool sendRejectionReason);

        Dictionary<string, IAsyncResult> GetOfferTasks { get; }

        Dictionary<string, int> WaitForCompletion { get; }
    }
}
