/*
 * Parses text into a float under one fixed culture, so the result does not depend on the machine's
 * regional settings.
 */
#region Using Directives

using System;
using System.Globalization;

#endregion

namespace OfferServiceBLL.Extensions
{
    internal static class TryParse
    {
        public static CultureInfo enCulture = CultureInfo.CreateSpecificCulture("en-EN");

        public static bool TryParseInENCulture(String str, out float value)
        {
            // Only a decimal point is allowed, so "1.5" parses but "-1.5" and "1,000" both fail.
            return float.TryParse(str, NumberStyles.AllowDecimalPoint, enCulture, out value);
        }
    }
}
