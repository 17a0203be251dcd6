using System;
using System.Diagnostics;
using System.IO;

namespace WinSpeak.Tests
{
    /// <summary>
    /// What the tests share: the stand-ins' API key (stubs/Server/data/settings.json) and a
    /// spoken WAV file made with espeak-ng. stubs/start sets the settings that point at them.
    /// </summary>
    public static class TestEnvironment
    {
        public const string OpenAIApiKey = "stand-in-openai-key";

        public static string MakeSpeechWav(string text)
        {
            var wav = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            var process = Process.Start(new ProcessStartInfo("espeak-ng", $"-s 120 -w \"{wav}\" \"{text}\"") { UseShellExecute = false });
            process.WaitForExit();
            return wav;
        }
    }
}
