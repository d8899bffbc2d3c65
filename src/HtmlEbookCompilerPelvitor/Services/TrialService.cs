/*
 * Tracks a 14-day trial from a first-run date kept through the storage service under the key
 * InstallDate. GetStatus reads or creates that date, then computes days used, days left and
 * expiry.
 */
using System;
using System.Globalization;
using HtmlEbookCompilerPelvitor.Models;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class TrialService
    {
        public const int TrialPeriodDays = 14;

        private const string InstallDateFormat = "yyyy-MM-dd";
        private readonly RegistryStorageService _registryStorageService;

        public TrialService(RegistryStorageService registryStorageService)
        {
            _registryStorageService = registryStorageService;
        }

        public TrialStatus GetStatus()
        {
            DateTime today = DateTime.Today;
            DateTime firstRunDate = EnsureFirstRunDate(today);
            // A stored date later than today counts as zero days used. Example: a first run 10
            // days ago gives 4 days left; at 14 days, 0 are left and the trial is expired.
            int usedDays = Math.Max((today - firstRunDate).Days, 0);
            int remainingDays = Math.Max(TrialPeriodDays - usedDays, 0);
            bool isExpired = usedDays >= TrialPeriodDays;

            return new TrialStatus
            {
                FirstRunDate = firstRunDate,
                RemainingTrialDays = remainingDays,
                IsExpired = isExpired,
                StatusMessage = isExpired
                    ? "Your 14 day trial period has ended."
                    : string.Format("Trial version: {0} day(s) left.", remainingDays)
            };
        }

        private DateTime EnsureFirstRunDate(DateTime today)
        {
            string value = _registryStorageService.GetString("InstallDate", string.Empty);
            DateTime parsedDate;
            if (DateTime.TryParseExact(value, InstallDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate))
            {
                return parsedDate.Date;
            }

            // A missing or unparseable value is replaced by today, so the trial starts counting
            // from this call.
            _registryStorageService.SetString("InstallDate", today.ToString(InstallDateFormat));
            return today;
        }
    }
}
