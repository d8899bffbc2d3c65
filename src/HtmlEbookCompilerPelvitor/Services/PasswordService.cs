/*
 * Generates random passwords for password rules and exports rule lists as CSV, in which each
 * password appears only as a SHA-256 hash. Generation draws bytes from a cryptographic random
 * generator, and the export reuses HashPassword for every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using HtmlEbookCompilerPelvitor.Models;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class PasswordService
    {
        /// <summary>
        /// Holds 32 characters, with I, O, 0 and 1 left out. Since 256 is a multiple of 32, the
        /// byte values map evenly, 8 byte values per character.
        /// </summary>
        private static readonly char[] PasswordAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789".ToCharArray();

        public List<PasswordRule> GeneratePasswords(int count, int length)
        {
            List<PasswordRule> result = new List<PasswordRule>();
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                for (int i = 0; i < count; i++)
                {
                    string password = CreatePassword(length, random);
                    result.Add(new PasswordRule
                    {
                        Id = "PWD-" + (i + 1).ToString("000"),
                        Label = "생성 비밀번호 " + (i + 1).ToString(),
                        Password = password
                    });
                }
            }

            return result;
        }

        public string HashPassword(string password)
        {
            if (string.IsNullOrWhiteSpace(password))
            {
                return string.Empty;
            }

            using (SHA256 sha = SHA256.Create())
            {
                // Surrounding whitespace is trimmed before hashing, and the hex result is 64
                // uppercase characters without dashes. A blank or null password hashes to an empty
                // string.
                byte[] bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(password.Trim()));
                return BitConverter.ToString(bytes).Replace("-", string.Empty);
            }
        }

        public string ExportPasswordList(IEnumerable<PasswordRule> rules)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("ID,LABEL,PASSWORD_HASH,NOTES");
            // A null rule list yields just the header line.
            foreach (PasswordRule rule in rules ?? Enumerable.Empty<PasswordRule>())
            {
                sb.AppendLine(string.Format(
                    "\"{0}\",\"{1}\",\"{2}\",\"{3}\"",
                    Csv(rule.Id),
                    Csv(rule.Label),
                    Csv(HashPassword(rule.Password)),
                    Csv(rule.Notes)));
            }

            return sb.ToString();
        }

        private static string CreatePassword(int length, RandomNumberGenerator random)
        {
            byte[] buffer = new byte[length];
            random.GetBytes(buffer);
            char[] chars = new char[length];
            for (int i = 0; i < length; i++)
            {
                chars[i] = PasswordAlphabet[buffer[i] % PasswordAlphabet.Length];
            }

            return new string(chars);
        }

        private static string Csv(string value)
        {
            // Doubles any embedded quotes; the surrounding quotes come from the format string in
            // ExportPasswordList.
            return (value ?? string.Empty).Replace("\"", "\"\"");
        }
    }
}
