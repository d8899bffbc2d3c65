/*
 * Produces a machine identity for licensing, preferring the motherboard serial read through WMI
 * and falling back to the Windows MachineGuid in the registry. Whichever value is found is
 * normalized to uppercase letters and digits and then turned into a computer code. If neither
 * source yields anything, an identity named UNAVAILABLE with an empty fingerprint and code is
 * returned. Read failures in either source are caught and lead to the next fallback instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Management;
using HtmlEbookCompilerPelvitor.Licensing.Services;
using HtmlEbookCompilerPelvitor.Models;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class MachineFingerprintService
    {
        private static readonly HashSet<string> PlaceholderValues = new HashSet<string>
        {
            string.Empty,
            "Default string",
            "None",
            "To be filled by O.E.M.",
            "Unknown",
            "System Product Name",
            "System Serial Number",
            "Default",
            "Not Available"
        };

        public MachineIdentity GetCurrentMachineIdentity()
        {
            string motherboard = ReadFirstUsefulManagementValue("Win32_BaseBoard", "SerialNumber");
            if (!string.IsNullOrWhiteSpace(motherboard))
            {
                return BuildIdentity("Win32_BaseBoard.SerialNumber", motherboard);
            }

            string machineGuid = ReadMachineGuid();
            if (!string.IsNullOrWhiteSpace(machineGuid))
            {
                return BuildIdentity("MachineGuid", machineGuid);
            }

            return new MachineIdentity
            {
                SourceName = "UNAVAILABLE",
                NormalizedFingerprint = string.Empty,
                ComputerCode = string.Empty
            };
        }

        private static MachineIdentity BuildIdentity(string sourceName, string rawValue)
        {
            string normalized = Normalize(rawValue);
            return new MachineIdentity
            {
                SourceName = sourceName,
                NormalizedFingerprint = normalized,
                ComputerCode = ComputerCodeService.CreateFromFingerprint(normalized)
            };
        }

        /// <summary>
        /// Scans every instance of the WMI class and returns the first property value that does not
        /// look like a placeholder, still in raw form; BuildIdentity normalizes it later. Any WMI
        /// error yields an empty string, which sends the caller on to the MachineGuid fallback.
        /// </summary>
        private static string ReadFirstUsefulManagementValue(string className, string propertyName)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM " + className))
                using (ManagementObjectCollection results = searcher.Get())
                {
                    foreach (ManagementBaseObject item in results)
                    {
                        string value = Convert.ToString(item[propertyName]);
                        if (!IsPlaceholder(Normalize(value)))
                        {
                            return value;
                        }
                    }
                }
            }
            catch
            {
                return string.Empty;
            }

            return string.Empty;
        }

        private static string ReadMachineGuid()
        {
            // The 64-bit registry view is read first, and the 32-bit view is consulted only when
            // that read returns null. An empty string ends the chain.
            return ReadMachineGuid(RegistryView.Registry64)
                ?? ReadMachineGuid(RegistryView.Registry32)
                ?? string.Empty;
        }

        private static string ReadMachineGuid(RegistryView registryView)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
                using (RegistryKey cryptographyKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography", false))
                {
                    return Convert.ToString(cryptographyKey == null ? null : cryptographyKey.GetValue("MachineGuid"));
                }
            }
            catch
            {
                // Errors opening or reading the key become null, so the caller can try the other
                // registry view.
                return null;
            }
        }

        private static bool IsPlaceholder(string normalizedValue)
        {
            if (string.IsNullOrWhiteSpace(normalizedValue))
            {
                return true;
            }

            if (PlaceholderValues.Contains(normalizedValue))
            {
                return true;
            }

            // Values shorter than five characters are rejected, for example "1234". So are strings
            // made of one repeated character, such as "00000000".
            if (normalizedValue.Length < 5)
            {
                return true;
            }

            return normalizedValue.All(c => c == normalizedValue[0]);
        }

        public static string Normalize(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }

            // Trims, uppercases with the invariant culture and keeps only letters and digits, so "
            // ab-12 cd3 " becomes "AB12CD3". It is public and is also applied to raw values before
            // the placeholder check.
            return new string(value.Trim().ToUpperInvariant().Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
