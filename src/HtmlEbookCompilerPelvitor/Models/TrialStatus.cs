/*
 * Plain trial-state holder with no serialization attributes; nothing here keeps RemainingTrialDays
 * and IsExpired consistent.
 */
using System;

namespace HtmlEbookCompilerPelvitor.Models
{
    public sealed class TrialStatus
    {
        public DateTime FirstRunDate { get; set; }
        public int RemainingTrialDays { get; set; }
        public bool IsExpired { get; set; }
        public string StatusMessage { get; set; }
    }
}
