/*
 * Derives a 25-character machine code from a fingerprint string by hashing it with SHA-256, base
 * 32 encoding the hash and cutting it to TotalLength, then shows it as five hyphen-joined groups
 * of five. Normalize, Format and IsValid accept codes typed in any case or with spaces or hyphens,
 * because they first drop everything but letters and digits.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace HtmlEbookCompilerPelvitor.Licensing.Services
{
    public static class ComputerCodeService
    {
        public const int GroupLength = 5;
        public const int GroupCount = 5;
        public const int TotalLength = 25;

        public static string CreateFromFingerprint(string normalizedFingerprint)
        {
            if (string.IsNullOrWhiteSpace(normalizedFingerprint))
            {
                return string.Empty;
            }

            // The fingerprint is hashed exactly as passed, so any difference in case or whitespace
            // gives a different code; a 32-byte hash encodes to 52 characters, of which the first
            // 25 are kept.
            using (var sha = SHA256.Create())
            {
                var bytes = Encoding.UTF8.GetBytes(normalizedFingerprint);
                var hash = sha.ComputeHash(bytes);
                return Format(Base32Encoding.Encode(hash).Substring(0, TotalLength));
            }
        }

        public static string Normalize(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }

            return new string(value.Trim().ToUpperInvariant().Where(char.IsLetterOrDigit).ToArray());
        }

        public static string Format(string compactCode)
        {
            var normalized = Normalize(compactCode);
            if (normalized.Length != TotalLength)
            {
                return normalized;
            }

            var builder = new StringBuilder(TotalLength + (GroupCount - 1));
            for (var i = 0; i < GroupCount; i++)
            {
                if (i > 0)
                {
                    builder.Append('-');
                }

                builder.Append(normalized.Substring(i * GroupLength, GroupLength));
            }

            return builder.ToString();
        }

        public static bool IsValid(string value)
        {
            var normalized = Normalize(value);
            return normalized.Length == TotalLength && normalized.All(c => (c >= 'A' && c <= 'Z') || (c >= '2' && c <= '7'));
        }
    }
}
