/*
 * Signs and verifies the UTF-8 bytes of payload JSON with RSA, importing the key from XML on each
 * call and taking the hash name from StringTable, which both methods share so a signature made
 * here verifies here.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Strings;

namespace HtmlEbookCompilerPelvitor.Licensing.Services
{
    public static class LicenseSignatureService
    {
        public static byte[] Sign(string payloadJson, string privateKeyXml)
        {
            if (string.IsNullOrWhiteSpace(payloadJson))
            {
                throw new ArgumentException(StringTable.PayloadRequiredMessage(), StringTable.PayloadParameterName());
            }

            using (var rsa = new RSACryptoServiceProvider())
            {
                // Keeps the imported key out of the machine's key store; Sign needs XML that holds
                // the private key.
                rsa.PersistKeyInCsp = false;
                rsa.FromXmlString(privateKeyXml);
                return rsa.SignData(Encoding.UTF8.GetBytes(payloadJson), CryptoConfig.MapNameToOID(StringTable.HashAlgorithmName()));
            }
        }

        public static bool Verify(string payloadJson, byte[] signature, string publicKeyXml)
        {
            // Missing input yields false instead of an exception, but malformed key XML still
            // throws from FromXmlString.
            if (string.IsNullOrWhiteSpace(payloadJson) || signature == null || signature.Length == 0 || string.IsNullOrWhiteSpace(publicKeyXml))
            {
                return false;
            }

            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.PersistKeyInCsp = false;
                rsa.FromXmlString(publicKeyXml);
                return rsa.VerifyData(Encoding.UTF8.GetBytes(payloadJson), CryptoConfig.MapNameToOID(StringTable.HashAlgorithmName()), signature);
            }
        }
    }
}
