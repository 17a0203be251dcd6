/*
 * Records each processed text as its UTF-8 byte count stamped with UTC time, and sums those counts
 * overall, by month, for today, this month and this year. The summing methods read the list passed
 * to them rather than this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WinSpeakLib.Model
{
    public class UserUsage
    {
        public DateTime Timestamp { get; set; }
        public long Bytes { get; set; }
    }

    /// <summary>
    /// The usages of a user, one per processed text, with totals by period (UTC).
    /// </summary>
    public class UserUsages : List<UserUsage>
    {
        public void AddUsage(string text)
        {
            // A null text counts as 0 bytes; a character outside ASCII, such as "é", counts as 2.
            Add(new UserUsage { Timestamp = DateTime.UtcNow, Bytes = Encoding.UTF8.GetByteCount(text ?? "") });
        }

        public Dictionary<string, long> GetMonthlySummaries(UserUsages usages)
        {
            // Groups by year and zero-padded month, so all usages in one calendar month share a
            // single key and their bytes are summed.
            return usages.GroupBy(u => u.Timestamp.ToString("yyyy-MM")).ToDictionary(g => g.Key, g => g.Sum(u => u.Bytes));
        }

        public long GetGrandTotalBytes(UserUsages usages) => usages.Sum(u => u.Bytes);

        public long GetTotalBytesToday(UserUsages usages) =>
            usages.Where(u => u.Timestamp.Date == DateTime.UtcNow.Date).Sum(u => u.Bytes);

        public long GetTotalBytesThisMonth(UserUsages usages) =>
            usages.Where(u => u.Timestamp.Year == DateTime.UtcNow.Year && u.Timestamp.Month == DateTime.UtcNow.Month).Sum(u => u.Bytes);

        public long GetTotalBytesThisYear(UserUsages usages) =>
            usages.Where(u => u.Timestamp.Year == DateTime.UtcNow.Year).Sum(u => u.Bytes);
    }
}
