/*
 * Looks up the newest published build and the folders the updater uses. The download host comes
 * from WINSPEAK_DOWNLOADS_HOST or a default, and the version file is fetched synchronously through
 * one shared HttpClient. The AssemblyFileVersion value is pulled out by regex and cached in
 * LastVersionPublished.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace WinSpeakWinApp
{
    partial class AutoUpdateManager
    {
        /// <summary>
        /// Evaluated on every access, so all three URLs follow the environment variable as it is
        /// when they are read.
        /// </summary>
        public static string CLOUD_STORAGE_HOST => Environment.GetEnvironmentVariable("WINSPEAK_DOWNLOADS_HOST") ?? @"downloads.example";
        public static string VERSION_URL => $@"https://{CLOUD_STORAGE_HOST}/build/Version.cs";
        public static string DOWNLOAD_EXE_URL => $@"https://{CLOUD_STORAGE_HOST}/build/WinSpeakWinApp.exe";



        static readonly HttpClient _httpClient = new HttpClient();
        public string LastVersionPublished { get; private set; }

        public AutoUpdateManager()
        {

        }

        public string DownloadText(string url)
        {
            try
            {
                var response = _httpClient.GetAsync(url).GetAwaiter().GetResult();

                // The HttpRequestException thrown here for a non-2xx status is caught below, so a
                // missing file also yields null.
                response.EnsureSuccessStatusCode(); // Lève une exception si le code n'est pas 2xx

                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine($"Request error: {e.Message}");
                // Only HttpRequestException becomes null; other exceptions, such as a timeout's
                // TaskCanceledException, reach the caller.
                return null;
            }
        }

        public string GetLastFLogViewerVersion()
        {
            var strVersion = DownloadText(VERSION_URL);
            if (strVersion == null) return null;
            Regex regex = new Regex("AssemblyFileVersion\\(\"?(.*)\"\\)");
            var match = regex.Match(strVersion);
            if (match.Success && match.Groups.Count == 2)
            {
                LastVersionPublished = match.Groups[1].Value;
                return LastVersionPublished;
            }
            return null;
        }


        internal string WinWhisperUpdateConsoleExe => Path.Combine(DataPath, "WinWhisperApp.Update.exe");

        public static string CreateDir(string p)
        {
            if (!Directory.Exists(p)) Directory.CreateDirectory(p);
            return p;
        }
        /// <summary>
        /// Each read creates the WinSpeak folder under APPDATA if it is absent.
        /// </summary>
        public static string DataPath => CreateDir(Path.Combine(Environment.GetEnvironmentVariable("APPDATA"), "WinSpeak"));


    }


}
