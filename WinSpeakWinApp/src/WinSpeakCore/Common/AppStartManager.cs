using Microsoft.Win32;
using WinSpeakWinApp;

namespace WinSpeakCore.Common
{
    public static class AppStartManager
    {
        public const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Starts the program with Windows: the current user's Run entry.
        /// </summary>
        public static void EnableStartup()
        {
            using var key = Registry.CurrentUser.CreateSubKey(RunKey);
            key.SetValue(WinUtils.AssemblyProduct, $"\"{typeof(AppStartManager).Assembly.Location}\"");
        }
    }
}
