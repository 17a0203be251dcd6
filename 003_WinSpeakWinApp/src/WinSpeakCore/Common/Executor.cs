using System.Diagnostics;

namespace WinSpeakCore.Common
{
    public static class Executor
    {
        /// <summary>
        /// Opens a file or a URL with the program the system associates with it.
        /// </summary>
        public static void ExecFile(string fileName)
        {
            Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
        }
    }
}
