/*
 * Persists the user token in application settings, encrypted with Windows DPAPI for the current
 * user and saved as a hex string. Store encrypts and saves, Retrieve reads and decrypts, and Clear
 * blanks the setting.
 */
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using System;
using System.Security.Cryptography;
using System.Text;

namespace VALLATIA.Windows
{
    public static class TokenUtils
    {
        public static void Clear()
        {
            Properties.Settings.Default.UserToken = string.Empty;
            Properties.Settings.Default.Save();
        }

        public static string Retrieve()
        {
            var tokenB = Properties.Settings.Default.UserToken.FromHexString();
            // An empty setting decodes to no bytes and means no token is stored.
            if (tokenB.Length == 0)
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    var decryptedToken = ProtectedData.Unprotect(tokenB, null, DataProtectionScope.CurrentUser);
                    // Trim strips the space padding added by Store.
                    return Encoding.UTF8.GetString(decryptedToken).Trim();
                }
                catch (CryptographicException e)
                {
                    // A decryption failure is logged and yields null, which differs from the empty
                    // string returned when nothing is stored.
                    Logger.E(e);
                    return null; // bad encrytion key?
                }
            }
        }

        public static void Store(string token)
        {
            // A null, empty or whitespace token clears the setting instead of storing anything.
            if (string.IsNullOrWhiteSpace(token))
            {
                Clear();
            }
            else
            {
                // Short tokens are padded with spaces to 32 characters before encryption, so a
                // 10-character token gets 22 spaces that Retrieve's Trim removes; longer tokens
                // are not padded.
                var tokenB = ProtectedData.Protect(Encoding.UTF8.GetBytes((token ?? "").PadRight(32)), null, DataProtectionScope.CurrentUser);
                Properties.Settings.Default.UserToken = tokenB.ToHexStringSpaceless();
                Properties.Settings.Default.Save();
            }
        }
    }
}
