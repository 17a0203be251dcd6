/*
 * Console updater that replaces the app executable with the published build and starts it again.
 * Main acts only when given exactly one argument, the path of the executable. It then deletes a
 * stale DLL beside it, pauses two seconds, downloads to path + ".download", swaps that file into
 * place, waits for Enter and relaunches without waiting. Any exception in Main prints a red
 * message, waits for Enter and exits with code 1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;

namespace fLogViewer.Update
{
    class Program
    {
        private const string PRODUCT_NAME = "WinSpeak";

        /// <summary>
        /// Restores the previous colour so that later output is not tinted.
        /// </summary>
        static void Writeline(ConsoleColor c, string text)
        {
            ConsoleColor originalColor = Console.ForegroundColor;
            Console.ForegroundColor = c;
            Console.WriteLine(text);
            Console.ForegroundColor = originalColor;
        }

        /// <summary>
        /// Errors are printed and swallowed, so a locked or missing file does not stop the update.
        /// </summary>
        private static void DeleteFile(string fileName)
        {
            try
            {
                Writeline(ConsoleColor.Gray, "Deleting " + Path.GetFileName(fileName));
                if (File.Exists(fileName)) { File.Delete(fileName); }
            }
            catch (Exception e)
            {
                Writeline(ConsoleColor.Red, $"[ERROR]Cannot delete file {fileName}, {e.Message}");
            }
        }

        public static string AssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        static void Main(string[] args)
        {
            Writeline(ConsoleColor.Yellow, $"WinSpeak.Update - v {AssemblyVersion}");

            try
            {
                // With zero or several arguments only the banner is printed and Main returns
                // normally.
                if (args.Length == 1)
                {
                    // Update
                    var location = args[0];

                    // From a previous label version, may cause trouble. Delete them.
                    DeleteFile(Path.Combine(Path.GetDirectoryName(location), "NAudio.WinMM.dll"));

                    Writeline(ConsoleColor.Gray, "Location:" + location);
                    Writeline(ConsoleColor.Gray, "Waiting...");
                    // Fixed pause before touching the file; if the executable is still locked
                    // afterwards, File.Delete throws into the catch below.
                    Thread.Sleep(2000);

                    Writeline(ConsoleColor.Gray, "Downloading...");
                    WebClient webClient = new WebClient();
                    // Downloaded beside the program first, so a failed download leaves it in place.
                    webClient.DownloadFile(WinSpeakWinApp.AutoUpdateManager.DOWNLOAD_EXE_URL, location + ".download");
                    // File.Move throws if the target exists, so the old file is deleted first;
                    // between these two lines no executable exists at the path.
                    if (File.Exists(location)) { File.Delete(location); }
                    File.Move(location + ".download", location);

                    Writeline(ConsoleColor.Green, $"WinSpeak was updated with the last version. Hit Enter to continue.");
                    Console.ReadLine();

                    // Restart Program
                    ReStartWinWhisper(location);

                    // Exit code 0 is used even if the relaunch failed, since that failure is only
                    // logged as r:False.
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                Writeline(ConsoleColor.Red, $"Error: {ex.Message}. Hit Enter to continue");
                Console.ReadLine();
                Environment.Exit(1);
            }
        }

        private static void ReStartWinWhisper(string location)
        {
            ReStartWinWhisper(location, out var intExitCode, out var r);
            Writeline(ConsoleColor.Gray, $"{PRODUCT_NAME} started r:{r}, exitCode:{intExitCode}");
        }
        private static void ReStartWinWhisper(string location, out int intExitCode, out bool r)
        {
            intExitCode = 0;
            // booWait is false, so intExitCode stays 0 and r only reports whether starting the
            // process threw.
            r = ExecProgram(location, null, false, ref intExitCode);
        }

        /// <summary>
        ///     Run the Program
        /// </summary>
        private static bool ExecProgram(string strProgram, string strParameter, bool booWait, ref int intExitCode, bool booSameProcess = false)
        {
            try
            {
                Process proc;
                if (booSameProcess)
                {
                    proc = Process.GetCurrentProcess();
                }
                else
                {
                    proc = new Process();
                }

                proc.EnableRaisingEvents = false;

                proc.StartInfo.FileName = strProgram;
                proc.StartInfo.Arguments = strParameter;

                proc.Start();

                // Without waiting, ExitCode is never read, because it is not available until the
                // process ends.
                if (booWait)
                {
                    proc.WaitForExit();
                    intExitCode = proc.ExitCode;
                }
                return true;
            }
            catch
            {
                // Any failure, such as a missing file, becomes false and leaves intExitCode
                // unchanged.
                return false;
            }
        }

    }
}
