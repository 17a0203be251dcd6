using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using WinSpeakWinApp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinSpeak.Tests
{
    /// <summary>
    /// What the tests share: the stand-ins' API key (stubs/Server/data/settings.json), a spoken
    /// WAV file made with espeak-ng (44.1 kHz, as the microphone stand-in plays it), a data folder of its own for each run of the program, an
    /// xdg-open that logs what it is asked to open, and child processes.
    /// stubs/start sets the settings that point at the stand-ins.
    /// </summary>
    public static class TestEnvironment
    {
        public const string OpenAIApiKey = "stand-in-openai-key";
        public static readonly string Bin = Path.GetDirectoryName(typeof(TestEnvironment).Assembly.Location);
        public static readonly string OpenedLog = Path.Combine(Path.GetTempPath(), "winspeak-tests-opened.log");

        static TestEnvironment()
        {
            var fakeBin = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "winspeak-tests-bin")).FullName;
            File.WriteAllText(Path.Combine(fakeBin, "xdg-open"), $"#!/bin/sh\necho \"$1\" >> {OpenedLog}\n");
            Run("chmod", $"+x {fakeBin}/xdg-open");
            Environment.SetEnvironmentVariable("PATH", fakeBin + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public static string MakeSpeechWav(string text)
        {
            var wav = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            Run("sh", $"-c \"espeak-ng -s 120 --stdout '{text}' | sox -t wav - -r 44100 {wav}\"");
            return wav;
        }

        /// <summary>
        /// Points APPDATA at a new empty folder and forgets the loaded options, as on a new machine.
        /// </summary>
        public static string FreshAppData()
        {
            var appData = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "winspeak-tests", Guid.NewGuid().ToString())).FullName;
            Environment.SetEnvironmentVariable("APPDATA", appData);
            ForgetLoadedOptions();
            File.Delete(OpenedLog);
            return AutoUpdateManager.DataPath;
        }

        /// <summary>
        /// The next start of the program reads its options from the file again, as a new process would.
        /// </summary>
        public static void ForgetLoadedOptions() =>
            typeof(Options).GetField("_singleton", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        /// <summary>
        /// The blob where UserProfileAccess.AddUserActions appends a line per call.
        /// </summary>
        public static string UserActionsBlob =>
            new StreamReader(UserProfileAccess.GetBlobService().GetBlobBinaryFileContentAsync("userprofiles", "userActions.json").GetAwaiter().GetResult()).ReadToEnd();

        /// <summary>
        /// Runs the action with the environment variable set to the value, then sets it back.
        /// </summary>
        public static void WithVariable(string name, string value, Action action)
        {
            var old = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
            try
            {
                action();
            }
            finally
            {
                Environment.SetEnvironmentVariable(name, old);
            }
        }

        public static string Opened => File.Exists(OpenedLog) ? File.ReadAllText(OpenedLog) : "";

        /// <summary>
        /// Runs a process to its end; what it starts may keep its output open, so only the output
        /// read by then is returned.
        /// </summary>
        public static (int exitCode, string output) Run(string file, string arguments, string input = "")
        {
            var process = new Process { StartInfo = new ProcessStartInfo(file, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            } };
            var output = new StringBuilder();
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            if (!process.WaitForExit(120000))
                process.Kill();
            Thread.Sleep(200);
            lock (output)
                return (process.ExitCode, output.ToString());
        }

        /// <summary>
        /// The program under AppDriver in a process of its own.
        /// </summary>
        public static (int exitCode, string output) RunProgram(string arguments) =>
            Run("mono", $"\"{Path.Combine(Bin, "WinSpeak.Tests.exe")}\" {arguments}");

        /// <summary>
        /// Ends the instances of the program at that path that a test started, true if there was one.
        /// </summary>
        public static bool KillProgram(string path) => Run("pkill", $"-f \"{path}\"").exitCode == 0;
    }
}
