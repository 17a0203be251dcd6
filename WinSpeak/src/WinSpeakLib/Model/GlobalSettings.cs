namespace WinSpeakLib.Model
{
    /// <summary>
    /// Settings the web service hands to every session.
    /// </summary>
    public class GlobalSettings
    {
        public int MaxCharactersPerMonth { get; set; }
        public string OPENAI_API_KEY { get; set; }
        public string GOOGLE_GENERATIVE_AI_API_KEY { get; set; }

        /// <summary>
        /// True when this month's total is past the monthly quota.
        /// </summary>
        public bool ConvertToManyCharactersForTheMonthlyQuota(long totalThisMonthBytes)
        {
            return totalThisMonthBytes > MaxCharactersPerMonth;
        }
    }
}
