using System;
using System.Collections.Generic;

namespace WinSpeakLib.Model
{
    /// <summary>
    /// A user's stored profile. The totals are derived from Usages when the profile is read.
    /// </summary>
    public class UserProfile
    {
        public DateTime ModifiedDate { get; set; }
        public string LicenseKey { get; set; }
        public UserUsages Usages { get; set; } = new UserUsages();

        /// <summary>
        /// Bytes used per month, keyed "yyyy-MM".
        /// </summary>
        public Dictionary<string, long> MonthlySummaries { get; set; }
        public long GrandTotalBytes { get; set; }
        public long TotalTodayBytes { get; set; }
        public long TotalThisMonthBytes { get; set; }
        public long TotalThisYearBytes { get; set; }

        public string GetTotalInfo(int maxCharactersPerMonth)
        {
            return $"This month: {TotalThisMonthBytes} of {maxCharactersPerMonth} characters, today: {TotalTodayBytes}, this year: {TotalThisYearBytes}, total: {GrandTotalBytes}";
        }
    }
}
