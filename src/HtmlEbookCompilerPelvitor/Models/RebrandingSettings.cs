/*
 * Data-contract record of reseller name, website, email and partner code, all strings that stay
 * null until set.
 */
using System.Runtime.Serialization;

namespace HtmlEbookCompilerPelvitor.Models
{
    [DataContract]
    public sealed class RebrandingSettings
    {
        [DataMember(Order = 1)]
        public string ResellerName { get; set; }

        [DataMember(Order = 2)]
        public string ResellerWebsite { get; set; }

        [DataMember(Order = 3)]
        public string ResellerEmail { get; set; }

        [DataMember(Order = 4)]
        public string PartnerCode { get; set; }
    }
}
