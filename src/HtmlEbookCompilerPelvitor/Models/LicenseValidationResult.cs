/*
 * Reports whether a license is valid, with a message and its LicensePayload.
 */
using HtmlEbookCompilerPelvitor.Licensing.Models;

namespace HtmlEbookCompilerPelvitor.Models
{
    public sealed class LicenseValidationResult
    {
        public bool IsValid { get; set; }

        public string Message { get; set; }

        public LicensePayload Payload { get; set; }
    }
}
