/*
 * Checks the licence chain from both ends. A payload is serialized to JSON, signed with an RSA
 * private key and packed into a key string by LicenseKeyService, then parsed and verified again.
 * LicenseVerificationService.Validate is tried on keys that are blank, malformed, or signed by a
 * freshly generated key. The computer code and its Base32 encoding are checked on fixed inputs.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using HtmlEbookCompilerPelvitor.Licensing.Models;
using HtmlEbookCompilerPelvitor.Licensing.Services;
using HtmlEbookCompilerPelvitor.Services;
using Xunit;

namespace HtmlEbookCompilerPelvitor.Tests
{
    public class LicenseTests
    {
        private static string OtherPrivateKey()
        {
            // Makes a new 2048-bit key pair on each call, not kept in the key store. It is
            // exported with its private parameters, so it can both sign and yield a public key.
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                rsa.PersistKeyInCsp = false;
                return rsa.ToXmlString(true);
            }
        }

        [Fact]
        public void ValidateRejectsMissingMalformedAndForeignKeys()
        {
            var verification = new LicenseVerificationService();
            var json = LicenseSerializationService.Serialize(new LicensePayload { ProductName = LicensingService.ProductName, ProductVersion = "1.0.0.0", ComputerCode = "", LicenseType = "FULL" });
            // This key is well formed and properly signed, but by a key pair the verifier does not
            // know, so only the signature check can reject it.
            var foreignKey = LicenseKeyService.Create(json, LicenseSignatureService.Sign(json, OtherPrivateKey()));

            // Whitespace counts as no key at all, which is a different case from text that is
            // present but not in key form.
            Assert.Equal(UiStrings.LicenseMissing(), verification.Validate("  ", LicensingService.ProductName, "1.0.0.0", "").Message);
            Assert.Equal(UiStrings.LicenseFormatInvalid(), verification.Validate("not a licence key", LicensingService.ProductName, "1.0.0.0", "").Message);
            var result = verification.Validate(foreignKey, LicensingService.ProductName, "1.0.0.0", "");
            Assert.False(result.IsValid);
            Assert.Equal(UiStrings.LicenseSignatureInvalid(), result.Message);
        }

        [Fact]
        public void KeysRoundTripAndSignaturesCoverThePayload()
        {
            var privateKey = OtherPrivateKey();
            string publicKey;
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.PersistKeyInCsp = false;
                // Loading the private key and exporting with false gives the matching public half.
                rsa.FromXmlString(privateKey);
                publicKey = rsa.ToXmlString(false);
            }
            var payload = new LicensePayload { ProductName = "P", ProductVersion = "1", ComputerCode = "C", LicenseType = "FULL", IssuedUtc = "2026-01-01" };
            var json = LicenseSerializationService.Serialize(payload);
            var signature = LicenseSignatureService.Sign(json, privateKey);
            var key = LicenseKeyService.Create(json, signature);

            // Line breaks pasted into a key are ignored.
            string parsedJson;
            byte[] parsedSignature;
            // Inserting CR, LF and a space at index 10 must not change the parsed JSON.
            Assert.True(LicenseKeyService.TryParse(key.Insert(10, "\r\n "), out parsedJson, out parsedSignature));
            Assert.Equal(json, parsedJson);
            Assert.Equal("C", LicenseSerializationService.Deserialize(parsedJson).ComputerCode);
            Assert.True(LicenseSignatureService.Verify(parsedJson, parsedSignature, publicKey));
            // Changing the computer code from C to D in the signed JSON makes verification fail,
            // so the signature covers the payload text.
            Assert.False(LicenseSignatureService.Verify(parsedJson.Replace("\"C\"", "\"D\""), parsedSignature, publicKey));
            // One extra leading character breaks parsing, and a failed TryParse leaves the JSON
            // out value null.
            Assert.False(LicenseKeyService.TryParse("X" + key, out parsedJson, out parsedSignature));
            Assert.Null(parsedJson);
        }

        [Fact]
        public void ComputerCodeIsGroupedBase32OfTheFingerprint()
        {
            var code = ComputerCodeService.CreateFromFingerprint("BOARD12345");

            // The code is five groups of five Base32 characters (letters and digits 2–7) joined by
            // hyphens. The same fingerprint gives the same code, a lower-case code still
            // validates, and a blank fingerprint gives an empty code.
            Assert.Matches(new Regex("^([A-Z2-7]{5}-){4}[A-Z2-7]{5}$"), code);
            Assert.Equal(code, ComputerCodeService.CreateFromFingerprint("BOARD12345"));
            Assert.True(ComputerCodeService.IsValid(code.ToLowerInvariant()));
            Assert.Equal(string.Empty, ComputerCodeService.CreateFromFingerprint(" "));
        }

        [Fact]
        public void Base32FollowsRfc4648()
        {
            // RFC 4648 Base32 without the trailing = padding. The one byte f gives MY and the six
            // bytes foobar give MZXW6YTBOI, where the standard padded forms end in six = signs.
            Assert.Equal("MY", Base32Encoding.Encode(Encoding.ASCII.GetBytes("f")));
            Assert.Equal("MZXW6YTBOI", Base32Encoding.Encode(Encoding.ASCII.GetBytes("foobar")));
        }
    }
}
