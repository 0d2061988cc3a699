// Small working replacement for the Portable.Licensing library (not the real library): the validation chain
// and its failures.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Portable.Licensing.Validation
{
    public interface IValidationFailure
    {
        string Message { get; }
        string HowToResolve { get; }
    }

    public class GeneralValidationFailure : IValidationFailure
    {
        public string Message { get; set; }
        public string HowToResolve { get; set; }
    }

    public class LicenseExpiredValidationFailure : GeneralValidationFailure
    {
    }

    public class InvalidSignatureValidationFailure : GeneralValidationFailure
    {
    }

    /// <summary>
    /// Validators run in order; When(...) makes the last added validator conditional.
    /// </summary>
    public class ValidationChain
    {
        readonly License mLicense;
        readonly List<Tuple<Func<License, IValidationFailure>, Func<License, bool>>> mValidators =
            new List<Tuple<Func<License, IValidationFailure>, Func<License, bool>>>();

        internal ValidationChain(License license)
        {
            mLicense = license;
        }

        ValidationChain Add(Func<License, IValidationFailure> validator)
        {
            mValidators.Add(Tuple.Create<Func<License, IValidationFailure>, Func<License, bool>>(validator, l => true));
            return this;
        }

        public ValidationChain ExpirationDate()
        {
            return Add(l => l.Expiration > DateTime.UtcNow ? null : new LicenseExpiredValidationFailure
            {
                Message = "Licence expired on " + l.Expiration.ToString("u"),
                HowToResolve = "Renew the licence."
            });
        }

        public ValidationChain Signature(string publicKey)
        {
            return Add(l => VerifySignature(l, publicKey) ? null : new InvalidSignatureValidationFailure
            {
                Message = "Licence signature is not valid.",
                HowToResolve = "Use the licence file as it was issued, with its matching key."
            });
        }

        public ValidationChain When(Func<License, bool> predicate)
        {
            var last = mValidators[mValidators.Count - 1];
            mValidators[mValidators.Count - 1] = Tuple.Create(last.Item1, predicate);
            return this;
        }

        public ValidationChain And()
        {
            return this;
        }

        public IEnumerable<IValidationFailure> AssertValidLicense()
        {
            var failures = new List<IValidationFailure>();
            foreach (var v in mValidators)
            {
                if (!v.Item2(mLicense)) continue;
                var failure = v.Item1(mLicense);
                if (failure != null) failures.Add(failure);
            }
            return failures;
        }

        static bool VerifySignature(License license, string publicKey)
        {
            try
            {
                using (var ecdsa = ECDsa.Create())
                {
                    ecdsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out _);
                    return ecdsa.VerifyData(license.SignedData(), Convert.FromBase64String(license.Signature),
                        HashAlgorithmName.SHA256);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
