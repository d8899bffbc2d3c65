/*
 * Groups a source name, a normalized fingerprint and a computer code as strings.
 */
namespace HtmlEbookCompilerPelvitor.Models
{
    public sealed class MachineIdentity
    {
        public string SourceName { get; set; }

        public string NormalizedFingerprint { get; set; }

        public string ComputerCode { get; set; }
    }
}
