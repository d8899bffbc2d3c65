/*
 * Holds the five license fields that LicenseSerializationService writes as JSON for signing; the
 * Order values fix their sequence there, so renumbering them changes the signed bytes.
 */
using System.Runtime.Serialization;

namespace HtmlEbookCompilerPelvitor.Licensing.Models
{
    [DataContract]
    public sealed class LicensePayload
    {
        [DataMember(Order = 1)]
        public string ProductName { get; set; }

        [DataMember(Order = 2)]
        public string ProductVersion { get; set; }

        [DataMember(Order = 3)]
        public string ComputerCode { get; set; }

        [DataMember(Order = 4)]
        public string LicenseType { get; set; }

        [DataMember(Order = 5)]
        public string IssuedUtc { get; set; }
    }
}
