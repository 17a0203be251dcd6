using System;
using System.Diagnostics;

namespace WinSpeakCore.Common
{
    public static class Executor
    {
        /// <summary>
        /// Opens a file or a URL with the program the system associates with it: the shell on
        /// Windows, xdg-open elsewhere, where Mono's shell execute can't open a URL.
        /// </summary>
        public static void ExecFile(string fileName)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", $"\"{fileName}\"");
            else
                Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
        }
    }
}
