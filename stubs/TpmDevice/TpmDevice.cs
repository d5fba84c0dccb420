// STAND-IN: a plain stand-in for the machine's Trusted Platform Module (TPM), a device this
// workplace does not have. It is compiled into the library (src/Security.csproj) so that
// TpmIdentifierAlgorithm runs here: it reports a compatible TPM and operating system, takes
// ownership, and gives the digest of one fixed stand-in key. It talks to no hardware.
using System;
using System.Security.Cryptography;
using System.Text;

namespace com.garravan.Client.Licensing
{
    internal sealed class TpmDevice : IDisposable
    {
        private const string StandInKey = "TpmDevice stand-in storage root key";

        private bool owned;

        internal bool IsSystemTpmCompatible()
        {
            return true;
        }

        internal bool IsOperationSystemTpmCompatible()
        {
            return true;
        }

        internal bool TakeOwnership(bool createKey, bool overwrite)
        {
            owned = true;
            return owned;
        }

        internal string GenerateKeyDigest()
        {
            if (!owned)
            {
                return string.Empty;
            }

            using (SHA1 sha1 = SHA1.Create())
            {
                return Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(StandInKey)));
            }
        }

        public void Dispose()
        {
            owned = false;
        }
    }
}
