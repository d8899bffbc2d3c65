/*
 * Aggregates the runtime licensing picture: licensed flag, status text, installed key and product
 * version, plus the machine identity, trial status, validation result and customer details.
 */
namespace HtmlEbookCompilerPelvitor.Models
{
    public sealed class RuntimeLicenseState
    {
        public bool IsLicensed { get; set; }

        public string StatusMessage { get; set; }

        public string InstalledLicenseKey { get; set; }

        public string ProductVersion { get; set; }

        public MachineIdentity MachineIdentity { get; set; }

        public TrialStatus TrialStatus { get; set; }

        public LicenseValidationResult ValidationResult { get; set; }

        public CustomerInfo CustomerInfo { get; set; }
    }
}
