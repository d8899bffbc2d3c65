/*
 * Checks a license key against an embedded RSA public key and against the product, version and
 * computer it is meant for. Validate runs its checks in a fixed order and returns at the first
 * failure with a matching message. Only a key that passes every check yields IsValid true together
 * with the decoded payload.
 */
using HtmlEbookCompilerPelvitor.Constants;
using HtmlEbookCompilerPelvitor.Licensing.Services;
using HtmlEbookCompilerPelvitor.Models;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class LicenseVerificationService
    {
        /// <summary>
        /// RSA public key in .NET's XML key format; only the public modulus and exponent are held
        /// here, so signatures can be verified but not produced.
        /// </summary>
        private const string PublicKeyXml =
            "<RSAKeyValue><Modulus>" +
            "u1m5rYpI7zH80hTiVhks6rK1PxhW0lnIHqjF5vZGiVaHnTU4Q2NsuPEAvm1lV0p4EVbLxVkfjrPIuy7PnHp4bQ18Fb9vQ7C8gViNToUDKZVIfCWB3jQgaR0rBI9x6pwfgHEDyg5kOTQOz6u9XBQ7xKHeHu7Ww8M0xUU0fNlKllbww5XRYcQSmwKs56T36W1TRx1wDtPFx3j5pPJ7rmY6L2gsJx3M8WQqx1o0ogtE8kk91SlM4YYfJ1CN3U6kWlgW/JVdX7v8X52po6KawfdqCB2JNxqTCtq+Xk8lT0+lTgBfPImbe3dXG2N5kcI+2VWyA0zu3Fdj9bSr3a4o4mC4mw==" +
            "</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public LicenseValidationResult Validate(string licenseKey, string expectedProductName, string expectedVersion, string expectedComputerCode)
        {
            if (string.IsNullOrWhiteSpace(licenseKey))
            {
                return Failed(UiStrings.LicenseMissing());
            }

            var payloadBase64 = string.Empty;
            var signatureBytes = new byte[0];
            if (!LicenseKeyService.TryParse(licenseKey, out payloadBase64, out signatureBytes))
            {
                return Failed(UiStrings.LicenseFormatInvalid());
            }

            // The signature is checked over the still-encoded payload text before it is
            // deserialized, so unsigned data never reaches the deserializer.
            if (!LicenseSignatureService.Verify(payloadBase64, signatureBytes, PublicKeyXml))
            {
                return Failed(UiStrings.LicenseSignatureInvalid());
            }

            Licensing.Models.LicensePayload payload;
            try
            {
                payload = LicenseSerializationService.Deserialize(payloadBase64);
            }
            catch
            {
                return Failed(UiStrings.LicenseDataInvalid());
            }

            // All comparisons are ordinal, so case and every character must match exactly; a null
            // expected value matches only a null payload field.
            if (!string.Equals(payload.ProductName, expectedProductName, System.StringComparison.Ordinal))
            {
                return Failed(UiStrings.LicenseProductMismatch());
            }

            if (!string.Equals(payload.ProductVersion, expectedVersion, System.StringComparison.Ordinal))
            {
                return Failed(UiStrings.LicenseVersionMismatch());
            }

            if (!string.Equals(payload.ComputerCode, expectedComputerCode, System.StringComparison.Ordinal))
            {
                return Failed(UiStrings.LicenseComputerMismatch());
            }

            // Only the full license type passes; a correctly signed key of any other type still
            // fails here.
            if (!string.Equals(payload.LicenseType, AppConstants.Verification.FullLicenseType, System.StringComparison.Ordinal))
            {
                return Failed(UiStrings.LicenseTypeInvalid());
            }

            return new LicenseValidationResult
            {
                IsValid = true,
                Message = UiStrings.LicenseValid(),
                Payload = payload
            };
        }

        private static LicenseValidationResult Failed(string message)
        {
            return new LicenseValidationResult { IsValid = false, Message = message };
        }
    }
}
