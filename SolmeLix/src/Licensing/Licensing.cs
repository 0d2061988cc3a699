/*
 * Checks a license string against a signature key and reports a single pass or fail, logging each
 * validation failure.
 */
using Portable.Licensing;
using Portable.Licensing.Validation;
using System;
using SolmeLix.Utils;

namespace SolmeLix.Licensing
{
    /// <summary>
    /// Simple handler class for doing license verification.
    /// </summary>
    internal static class Licensing
    {
        /// <summary>
        /// Returns false for a null license or an empty key, on any validation failure, or when
        /// loading or validating throws.
        /// </summary>
        public static bool VerifyLicense(string l, string key)
        {
            try
            {
                var license = License.Load(l);
                if (l == null)
                {
                    return false;
                }

                if (key == "")
                {
                    return false;
                }

                // Expiration is enforced only for trial licenses, while the signature is checked
                // against the key for every license.
                var validationFailures = license
                                   .Validate()
                                   .ExpirationDate()
                                        .When(li => li.Type == LicenseType.Trial).And()
                                   .Signature(key)
                                   .AssertValidLicense();
                bool bReturn = false;

                // Every failure is logged, not only the first, before false is returned.
                foreach (var failure in validationFailures)
                {
                    ApiTrace.Message(failure.GetType().Name + ": " + failure.Message + " - " + failure.HowToResolve);
                    bReturn = true;
                }

                if (bReturn)
                {
                    return false;
                }



                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
