/*
 * Packs a payload JSON string and its signature into one license key and splits such a key apart
 * again: Create base64url-encodes both and fills them, after the prefix, into a format from
 * StringTable, while TryParse wants three dot-separated parts with the prefix first. TryParse only
 * decodes; it does not check the signature.
 */
using System;
using System.Text;
using Strings;

namespace HtmlEbookCompilerPelvitor.Licensing.Services
{
    public static class LicenseKeyService
    {
        private const string KeyPrefix = "HECO1";

        public static string Create(string payloadJson, byte[] signature)
        {
            if (string.IsNullOrWhiteSpace(payloadJson))
            {
                throw new ArgumentException(StringTable.PayloadRequiredMessage(), StringTable.PayloadParameterName());
            }

            if (signature == null || signature.Length == 0)
            {
                throw new ArgumentException(StringTable.SignatureRequiredMessage(), StringTable.SignatureParameterName());
            }

            return string.Format(StringTable.LicenseKeyFormat(), StringTable.LicenseKeyPrefix(), Base64Url(Encoding.UTF8.GetBytes(payloadJson)), Base64Url(signature));
        }

        public static bool TryParse(string licenseKey, out string payloadJson, out byte[] signature)
        {
            payloadJson = null;
            signature = null;

            // All whitespace is removed, inner line breaks included, so a key that was wrapped or
            // spaced when pasted still parses; the prefix match is ordinal and case-sensitive.
            var normalized = NormalizeLicenseKey(licenseKey);
            var parts = normalized.Split('.');
            if (parts.Length != 3 || !string.Equals(parts[0], StringTable.LicenseKeyPrefix(), StringComparison.Ordinal))
            {
                return false;
            }

            try
            {
                payloadJson = Encoding.UTF8.GetString(FromBase64Url(parts[1]));
                signature = FromBase64Url(parts[2]);
                return payloadJson.Length > 0 && signature.Length > 0;
            }
            catch
            {
                // Any decode failure, from bad characters or a rejected length, resets both
                // outputs and returns false.
                payloadJson = null;
                signature = null;
                return false;
            }
        }

        public static string NormalizeLicenseKey(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }

            var builder = new StringBuilder(value.Length);
            foreach (var ch in value)
            {
                if (!char.IsWhiteSpace(ch))
                {
                    builder.Append(ch);
                }
            }

            return builder.ToString().Trim();
        }

        private static string Base64Url(byte[] data)
        {
            // Standard base64 with padding stripped and '+' and '/' swapped for '-' and '_': four
            // bytes give eight characters ending in two pad characters, kept as six.
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static byte[] FromBase64Url(string value)
        {
            var base64 = value.Replace('-', '+').Replace('_', '/');
            // Padding is restored from the stripped length: six characters (6 % 4 = 2) get the
            // two-character pad, seven get the one-character pad, and a remainder of 1 cannot come
            // from whole bytes, so it throws.
            switch (base64.Length % 4)
            {
                case 2:
                    base64 += StringTable.DoublePadding();
                    break;
                case 3:
                    base64 += StringTable.SinglePadding();
                    break;
                case 0:
                    break;
                default:
                    throw new FormatException(StringTable.InvalidBase64UrlMessage());
            }

            return Convert.FromBase64String(base64);
        }
    }
}
