/*
 * Works out whether the program runs licensed or on trial and registers new license keys, keeping
 * its state in the registry. GetRuntimeState gathers the machine's computer code, the trial status
 * and the installed key. It validates that key for this product and version and records a summary
 * status string. ActivateLicense first takes that runtime state for its version and computer code
 * and validates the offered key against them. Only on success does it write the key, the status
 * and the customer details, which the next GetRuntimeState reads back.
 */
using HtmlEbookCompilerPelvitor.Licensing;
using HtmlEbookCompilerPelvitor.Licensing.Services;
using HtmlEbookCompilerPelvitor.Models;
using HtmlEbookCompilerPelvitor.Services;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class LicensingService
    {
        /// <summary>
        /// Passed to every Validate call together with the product version and the computer code.
        /// </summary>
        public const string ProductName = "Html eBook Compiler Pelvitor";

        private readonly RegistryStorageService _registryStorage;
        private readonly MachineFingerprintService _machineFingerprint;
        private readonly TrialService _trialService;
        private readonly LicenseVerificationService _licenseVerification;

        public LicensingService(
            RegistryStorageService registryStorageService,
            MachineFingerprintService machineFingerprintService,
            TrialService trialService,
            LicenseVerificationService licenseVerificationService)
        {
            _registryStorage = registryStorageService;
            _machineFingerprint = machineFingerprintService;
            _trialService = trialService;
            _licenseVerification = licenseVerificationService;
        }

        /// <summary>
        /// Each call has a side effect: it overwrites LastLicenseStatus, so merely reading the
        /// state refreshes the stored status.
        /// </summary>
        public RuntimeLicenseState GetRuntimeState()
        {
            MachineIdentity machineIdentity = _machineFingerprint.GetCurrentMachineIdentity();
            TrialStatus trialStatus = _trialService.GetStatus();
            // A missing key is read as an empty string and is still passed to Validate.
            string installedLicenseKey = _registryStorage.GetString(RegistryValueNames.LicenseKey, string.Empty);
            LicenseValidationResult validationResult = _licenseVerification.Validate(
                installedLicenseKey,
                ProductName,
                AppVersionService.GetCurrentVersion(),
                machineIdentity.ComputerCode);

            RuntimeLicenseState state = new RuntimeLicenseState
            {
                IsLicensed = validationResult.IsValid,
                ProductVersion = AppVersionService.GetCurrentVersion(),
                InstalledLicenseKey = installedLicenseKey,
                MachineIdentity = machineIdentity,
                TrialStatus = trialStatus,
                ValidationResult = validationResult,
                CustomerInfo = LoadCustomerInfo()
            };

            // A licensed state gets the fixed registration-complete text; otherwise the
            // validator's own message explains the result.
            state.StatusMessage = state.IsLicensed
                ? "등록 완료"
                : validationResult.Message;
            // Licensing takes precedence over trial state, so a licensed install records LICENSED
            // even when the trial has expired.
            _registryStorage.SetString(
                RegistryValueNames.LastLicenseStatus,
                state.IsLicensed ? "LICENSED" : trialStatus.IsExpired ? "TRIAL_EXPIRED" : "TRIAL");
            return state;
        }

        public ActivationResult ActivateLicense(string licenseKey, CustomerInfo customerInfo)
        {
            // Called for its version and computer code, so the new key is checked against the same
            // machine identity that a later start-up uses. This call also rewrites
            // LastLicenseStatus before the new key is checked.
            RuntimeLicenseState runtimeState = GetRuntimeState();
            LicenseValidationResult validationResult = _licenseVerification.Validate(
                licenseKey,
                ProductName,
                runtimeState.ProductVersion,
                runtimeState.MachineIdentity.ComputerCode);
            if (!validationResult.IsValid)
            {
                // A rejected key leaves the stored key and customer details untouched and records
                // only the failure status.
                _registryStorage.SetString(RegistryValueNames.LastLicenseStatus, "ACTIVATION_FAILED");
                return new ActivationResult
                {
                    Success = false,
                    Message = validationResult.Message
                };
            }

            // The key is normalized only for storage; the validation above saw the key as it was
            // passed in.
            _registryStorage.SetString(RegistryValueNames.LicenseKey, LicenseKeyService.NormalizeLicenseKey(licenseKey));
            _registryStorage.SetString(RegistryValueNames.LastLicenseStatus, "LICENSED");
            // Runs after the key is stored; a null customer clears all four stored customer values
            // to empty strings.
            SaveCustomerInfo(customerInfo);
            return new ActivationResult
            {
                Success = true,
                Message = "등록되었습니다. 다시 실행하면 무료버전 배포 제한이 적용되지 않습니다."
            };
        }

        private CustomerInfo LoadCustomerInfo()
        {
            // Each absent registry value comes back as an empty string, so every field of the
            // result is non-null.
            return new CustomerInfo
            {
                CustomerName = _registryStorage.GetString(RegistryValueNames.CustomerName, string.Empty),
                CompanyName = _registryStorage.GetString(RegistryValueNames.CompanyName, string.Empty),
                Email = _registryStorage.GetString(RegistryValueNames.Email, string.Empty),
                PurchaseDate = _registryStorage.GetString(RegistryValueNames.PurchaseDate, string.Empty)
            };
        }

        private void SaveCustomerInfo(CustomerInfo customerInfo)
        {
            customerInfo = customerInfo ?? new CustomerInfo();
            _registryStorage.SetString(RegistryValueNames.CustomerName, customerInfo.CustomerName ?? string.Empty);
            _registryStorage.SetString(RegistryValueNames.CompanyName, customerInfo.CompanyName ?? string.Empty);
            _registryStorage.SetString(RegistryValueNames.Email, customerInfo.Email ?? string.Empty);
            _registryStorage.SetString(RegistryValueNames.PurchaseDate, customerInfo.PurchaseDate ?? string.Empty);
        }
    }
}
