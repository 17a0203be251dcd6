using System.Diagnostics;
using System.Windows.Forms;

namespace WinSpeakWinApp
{
    partial class AutoUpdateManager
    {
        /// <summary>
        /// Starts the updater on this program's path, then closes the program so it can be replaced.
        /// </summary>
        public void StartUpdate()
        {
            Process.Start(WinWhisperUpdateConsoleExe, $"\"{typeof(AutoUpdateManager).Assembly.Location}\"");
            Application.Exit();
        }
    }
}
