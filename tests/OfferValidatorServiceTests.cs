/*
 * Unit tests for OfferValidatorService's checks: re-show delay, admin-only offers, registry
 * presence and template format. The validator is built with a Clock whose Now the tests set and
 * advance, so delay results depend only on time moved by the test. Registry tests use fresh names
 * so that only keys the test writes can match.
 */
using System;
using OfferServiceBLL.Model;
using OfferServiceBLL.Service;
using Shared.Common.Enums;
using Shared.Common.Extensions;
using Shared.Common.Utilities.Interfaces;
using Shared.DataContracts.OfferServiceBLL.Models;
using Xunit;

namespace Tests
{
    public class OfferValidatorServiceTests
    {
        /// <summary>
        /// The OfferService in the delay test gets this same instance, so the stored show time and
        /// the time the validator reads come from one clock.
        /// </summary>
        private readonly Clock _clock = new Clock { Now = new DateTime(2026, 3, 1, 12, 0, 0) };
        private readonly OfferValidatorService _validator;

        public OfferValidatorServiceTests()
        {
            _validator = new OfferValidatorService(Setup.ServiceParam(new LogLines(), _clock));
        }

        [Fact]
        public void ReShowDelay_CountsFromTheTimeTheOfferWasLastShown()
        {
            var name = Setup.UniqueName();
            // An offer with no recorded show time passes the one-hour delay.
            Assert.True(_validator.IsSatisfyReShowDelay(1, "Hours", name));

            new OfferService(new OfferServiceParam(new RegistryHelper(), null, null, null, null, null, null, _clock, null, null, null, null, null, null, null)).SetLastTimeOfferShown(name);
            // At 59 minutes after showing, one hour fails while 59 minutes passes, so reaching the
            // delay exactly is enough. One day fails and a zero delay passes.
            _clock.Now = _clock.Now.AddMinutes(59);

            Assert.False(_validator.IsSatisfyReShowDelay(1, "Hours", name));
            Assert.True(_validator.IsSatisfyReShowDelay(59, "Minutes", name));
            Assert.False(_validator.IsSatisfyReShowDelay(1, "Days", name));
            Assert.True(_validator.IsSatisfyReShowDelay(0, "Days", name));
            _clock.Now = _clock.Now.AddMinutes(1);
            // At exactly 60 minutes the one-hour delay is met.
            Assert.True(_validator.IsSatisfyReShowDelay(1, "Hours", name));
        }

        [Fact]
        public void AdminOnlyOffers_NeedAnAdminOrABundleThatRequiresAdminRights()
        {
            var adminOnly = new OfferData { AdminOnly = true, RegistryName = Setup.UniqueName() };

            Assert.False(_validator.IsSatisfyAdminOnly(true, UserTypeEnum.Standard));
            Assert.True(_validator.IsSatisfyAdminOnly(true, UserTypeEnum.Admin));
            Assert.True(_validator.IsSatisfyAdminOnly(false, UserTypeEnum.Standard));
            // The last argument lets a standard user through an admin-only offer when the bundle
            // itself needs admin rights.
            Assert.False(_validator.IsSatisfyCriteria(adminOnly, BundleType.Standard, UserTypeEnum.Standard, false));
            Assert.True(_validator.IsSatisfyCriteria(adminOnly, BundleType.Standard, UserTypeEnum.Standard, true));
        }

        [Fact]
        public void InRegistry_NeedsTheGivenKey_AndInstalledOffersAreNotShownAgain()
        {
            var name = Setup.UniqueName();
            var key = @"HKEY_CURRENT_USER\" + Setup.UninstallKey + name;

            // A null key counts as satisfied, while a key that does not exist fails.
            Assert.True(_validator.IsSatisfyInRegistry(null));
            Assert.False(_validator.IsSatisfyInRegistry(key));
            Assert.True(_validator.IsSatisfyCriteria(new OfferData { RegistryName = name }, BundleType.Standard, UserTypeEnum.Standard, false));
            Setup.Register(name);
            Assert.True(_validator.IsSatisfyInRegistry(key));
            // Once the offer's uninstall key exists under the current user, the criteria check
            // rejects the offer, so installed offers are not shown again.
            Assert.False(_validator.IsSatisfyCriteria(new OfferData { RegistryName = name }, BundleType.Standard, UserTypeEnum.Standard, false));
        }

        [Fact]
        public void OfferTemplateFormat_ComparesTextIgnoringCase_OrMatchesARegex()
        {
            // Text mode compares whole strings ignoring case, so a prefix does not match; Regex
            // mode runs the template as a pattern.
            Assert.True(_validator.IsSatisfyOfferTemplateFormat("Dark", "dark", OfferTemplateFormat.Text));
            Assert.False(_validator.IsSatisfyOfferTemplateFormat("Dark", "dar", OfferTemplateFormat.Text));
            Assert.True(_validator.IsSatisfyOfferTemplateFormat("theme-12", @"^theme-\d+$", OfferTemplateFormat.Regex));
            Assert.False(_validator.IsSatisfyOfferTemplateFormat("theme-x", @"^theme-\d+$", OfferTemplateFormat.Regex));
        }
    }
}
