/*
 * Starts the compiler's Windows Forms interface: it builds every service by hand, creating each
 * one before the services that take it, and runs the message loop on the main window until that
 * window closes.
 */
using System;
using System.Windows.Forms;
using HtmlEbookCompilerPelvitor.Services;
using HtmlEbookCompilerPelvitor.UI;

namespace HtmlEbookCompilerPelvitor
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms and its common file dialogs need the UI thread to be in a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created; false keeps GDI text rendering as the
            // default for controls.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(CreateMainForm());
        }

        /// <summary>
        /// Creates every service as its constructor asks and hands them to the main window.
        /// </summary>
        internal static MainForm CreateMainForm()
        {
            var registryStorageService = new RegistryStorageService();
            var machineFingerprintService = new MachineFingerprintService();
            // One RegistryStorageService instance is given to both the trial and the licensing
            // services.
            var trialService = new TrialService(registryStorageService);
            var licenseVerificationService = new LicenseVerificationService();
            var licensingService = new LicensingService(registryStorageService, machineFingerprintService, trialService, licenseVerificationService);
            var sourceScanService = new SourceScanService();
            var passwordService = new PasswordService();
            var searchIndexService = new SearchIndexService();
            var compressionService = new CompressionService();
            var payloadPackagingService = new PayloadPackagingService(searchIndexService, passwordService, compressionService);
            var iconService = new IconService();
            var compileService = new CompileService(sourceScanService, payloadPackagingService, iconService, passwordService);
            var projectStorageService = new ProjectStorageService();
            return new MainForm(licensingService, compileService, projectStorageService, sourceScanService, passwordService);
        }
    }
}
