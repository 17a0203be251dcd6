/*
 * Drives the main window through AppDriver to check dictation end to end: a spoken WAV made once
 * for the whole class is fed in as the microphone input, and each test then checks the window
 * output, the clipboard and the status trace. Record is the shared path for the recording tests.
 * It resets the data folder and options, starts and stops a recording through the given actions,
 * waits for processing to finish and returns the window output. Clip is a static field shared by
 * every test, written only by the ReadClipboard step, so a run that never reaches that step leaves
 * the previous test's value in place.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Windows.Forms;
using WinSpeak.Model;
using WinSpeakLib.Model;
using WinSpeakWinApp;
using Xunit;
using static WinSpeak.Tests.AppDriver;
using static WinSpeak.Tests.TestEnvironment;

namespace WinSpeak.Tests
{
    /// <summary>
    /// Recording (through the libwinmm microphone stand-in), processing and publishing, through
    /// the main window under AppDriver.
    /// </summary>
    public class RecordingTests
    {
        const string Improve = "[Improve the following English text dictated by ";
        /// <summary>
        /// Built once, when the class is first used, by shelling out to espeak-ng and sox, so every
        /// test reads the same file path.
        /// </summary>
        static readonly string Spoken = MakeSpeechWav("hello world, this is a test of the microphone");

        /// <summary>
        /// Each call returns a step with its own stopwatch, which starts the first time the step is
        /// evaluated rather than when Wait is called. The step returns false until that many
        /// milliseconds have passed, then true.
        /// </summary>
        static Func<AppDriver, bool> Wait(int milliseconds)
        {
            Stopwatch stopwatch = null;
            return d => (stopwatch = stopwatch ?? Stopwatch.StartNew()).ElapsedMilliseconds >= milliseconds;
        }

        static string Clip = null;
        static Func<AppDriver, bool> ReadClipboard => Do(d => Clip = Clipboard.GetText());

        static string Record(Action<AppDriver> start, Action<AppDriver> stop)
        {
            // A new APPDATA folder and forgotten options mean each recording starts as a first
            // run, so the "I Accept" answer below is needed again every time.
            FreshAppData();
            // The variable is set and never restored, so every later run in this process also
            // records from the same WAV.
            Environment.SetEnvironmentVariable("WINSPEAK_MIC_WAV", Spoken);
            string output = null;
            // The clipboard is seeded with "before" so a test can tell whether the result was
            // copied. After stop, the status check waits until the status text is blank, so
            // processing has ended before the clipboard and output are read.
            AppDriver.Run(new[] { "I Accept" },
                Do(d => Clipboard.SetText("before")),
                Do(start),
                Wait(4000),
                Do(stop),
                d => d.Status.Trim() == "",
                ReadClipboard,
                Do(d => output = d.Output));
            return output;
        }

        [Fact]
        public void RecordButton_RecordsTranscribesImprovesAndCopiesTheResult()
        {
            // The same button both starts and stops the recording.
            var output = Record(d => d.Click("butRecord"), d => d.Click("butRecord"));
            Assert.Contains("Extracted text:", output);
            Assert.Contains("Improved Text:", output);
            Assert.Contains("Improved text copied to clipboard.", output);
            // Takes the line right after the exact line "Extracted text:", which is the
            // transcription. The marker must match the whole line, so a trailing carriage return
            // would make First throw.
            var extracted = output.Split('\n').SkipWhile(l => l != "Extracted text:").Skip(1).First();
            Assert.NotEqual("", extracted.Trim());
            // The improved text is the improve instruction followed by the transcription. For an
            // extracted "hello world", Clip must start with Improve and end with "] hello world".
            Assert.StartsWith(Improve, Clip);
            Assert.EndsWith("] " + extracted.Trim(), Clip.Trim());
        }

        [Fact]
        public void Hotkey_StartsAndStopsTheRecording_AndTypesTheResultIntoTheActiveApp()
        {
            var trace = new StringWriterTraceListener();
            Trace.Listeners.Add(trace);
            try
            {
                Action<AppDriver> hotkey = d =>
                {
                    // Builds a window message with HotKeyManager.HotKeyId as its wParam and passes
                    // it to frmMain's non-public WndProc by reflection, so the hotkey handler runs
                    // without any key being pressed. The same action both starts and stops the
                    // recording.
                    var message = Message.Create(d.Form.Handle, 0x0312, (IntPtr)HotKeyManager.HotKeyId, IntPtr.Zero);
                    typeof(frmMain).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d.Form, new object[] { message });
                };
                var output = Record(hotkey, hotkey);
                Assert.Contains("Improved Text:", output);
                Assert.DoesNotContain("copied to clipboard", output);
                // When the hotkey starts the recording, the result is typed into the active app
                // rather than copied, so the clipboard still holds the "before" text that Record
                // seeded.
                Assert.Equal("before", Clip);
                Assert.Contains("Status: Recording...", trace.Text);
                Assert.Contains("Status: Sending text", trace.Text);
            }
            finally
            {
                // Removes the listener even if an assertion fails, so later tests do not keep
                // feeding this writer.
                Trace.Listeners.Remove(trace);
            }
        }

        /// <summary>
        /// Collects everything written to Trace, which lets the test see status changes that the
        /// output box does not keep. Each access goes through a lock because the lines can come
        /// from other threads.
        /// </summary>
        class StringWriterTraceListener : TraceListener
        {
            readonly System.Text.StringBuilder _text = new System.Text.StringBuilder();
            public string Text { get { lock (_text) return _text.ToString(); } }
            public override void Write(string message) { lock (_text) _text.Append(message); }
            public override void WriteLine(string message) { lock (_text) _text.AppendLine(message); }
        }

        [Fact]
        public void RecordingTimeout_StopsAndProcessesTheRecording()
        {
            // The stop action does not press the button. It shortens the timeout timer to 10 ms,
            // so the timeout path ends the recording almost at once. The message still reports 240
            // seconds, so that text does not follow the shortened interval.
            var output = Record(d => d.Click("butRecord"), d => d.Get<Timer>("tmrRecordingTimeOut").Interval = 10);
            Assert.Contains("Recording timed out after 240 seconds", output);
            Assert.Contains("Recording was stopped due to timeout.", output);
            Assert.Contains("Improved Text:", output);
            Assert.StartsWith(Improve, Clip);
        }

        [Fact]
        public void TranscribeAudioFile_ProcessesTheChosenFile_AndDebugReprocessesIt()
        {
            FreshAppData();
            string output = null;
            // The second answer picks the WAV path in the file dialog and presses Open.
            AppDriver.Run(new[] { "I Accept", Spoken + "=>Open" },
                Do(d => d.Click("transcribeAudioFIleToolStripMenuItem")),
                ReadClipboard,
                Do(d => d.Click("reProcessPreviousRecordingToolStripMenuItem")),
                d => d.Output.Split(new[] { "Improved Text:" }, StringSplitOptions.None).Length == 3,
                Do(d => output = d.Output));
            Assert.Contains("Extracted text:", output);
            Assert.StartsWith(Improve, Clip);
            Assert.Contains("Reprocessing previous recording...", output);
        }

        [Fact]
        public void ProcessTextInClipboard_ReplacesTheClipboardText_AndDoesNothingWhenEmpty()
        {
            FreshAppData();
            // The output is captured right after the click with an empty clipboard, before any
            // text is set, so it shows only what that click produced.
            string outputWhenEmpty = null;
            AppDriver.Run(new[] { "I Accept" },
                Do(d => Clipboard.Clear()),
                Do(d => d.Click("butProcessTextInClipBoard")),
                Do(d => outputWhenEmpty = d.Output),
                Do(d => Clipboard.SetText("some words")),
                Do(d => d.Click("processTextInClipboardToolStripMenuItem")),
                ReadClipboard);
            Assert.DoesNotContain("Processing:", outputWhenEmpty);
            Assert.Equal(Improve + Environment.UserName + ": fix the grammar, the spelling and the punctuation, keep its meaning and its language, and answer with the improved text only.] some words", Clip.Trim());
        }

        /// <summary>
        /// Returns the trimmed line that follows the exact line "publishedUrl:" in the window
        /// output.
        /// </summary>
        static string PublishedUrl(string output) => output.Split('\n').SkipWhile(l => l != "publishedUrl:").Skip(1).First().Trim();

        [Fact]
        public void Workflow_TitleSummaryBulletPointsTranslation_PublishedAsHtmlPage()
        {
            FreshAppData();
            string output = null;
            AppDriver.Run(new[] { "I Accept" },
                Do(d => new[] { "chkGenerateDocument", "chkSummerize", "chkTranslate", "chkPublishAsText" }.ToList().ForEach(c => d.Get<CheckBox>(c).CheckState = CheckState.Checked)),
                Do(d => Clipboard.SetText("text")),
                Do(d => d.Click("butProcessTextInClipBoard")),
                ReadClipboard,
                Do(d => output = d.Output));
            const string translated = "[Translate the following English paragraph into French.] ";
            // Each workflow result lands on its own line. The first line is the translated bullet
            // points and the last is the translated summary of the improved text, so the prompts
            // nest in the order improve, summarize, translate.
            var lines = Clip.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.StartsWith(translated + "[Write the 5 main points", lines[0]);
            Assert.StartsWith(translated + "[Summarize the following English text", lines.Last());
            Assert.EndsWith("[Improve the following English text dictated by " + Environment.UserName + ": fix the grammar, the spelling and the punctuation, keep its meaning and its language, and answer with the improved text only.] text", lines.Last());

            var url = PublishedUrl(output);
            // The xdg-open written by TestEnvironment appends each argument plus a newline to the
            // log. FreshAppData cleared that log, so it must hold exactly this one URL.
            Assert.Equal(url + "\n", Opened);
            var page = new HttpClient().GetStringAsync(url).GetAwaiter().GetResult();
            Assert.Contains("<h1>" + translated + "[Write a short title, in English, for the following text.", page);
            // No audio was asked for, so the page keeps an empty src.
            Assert.Contains("src=\"\"", page);
        }

        [Fact]
        public void PublishWithAudio_ServesThePageWithItsSpokenMp3()
        {
            FreshAppData();
            string output = null;
            AppDriver.Run(new[] { "I Accept" },
                Do(d => { d.Get<CheckBox>("chkImprove").CheckState = CheckState.Unchecked; d.Get<CheckBox>("chkPublishAsAudio").CheckState = CheckState.Checked; }),
                Do(d => Clipboard.SetText("spoken words")),
                Do(d => d.Click("butProcessTextInClipBoard")),
                Do(d => output = d.Output));
            var http = new HttpClient();
            var page = http.GetStringAsync(PublishedUrl(output)).GetAwaiter().GetResult();
            Assert.Contains("spoken words", page);
            // Single finds the only quoted attribute value ending in .mp3 and throws if there are
            // none or several.
            var mp3 = http.GetAsync(page.Split('"').Single(s => s.EndsWith(".mp3"))).GetAwaiter().GetResult();
            Assert.Equal("audio/mpeg", mp3.Content.Headers.ContentType.MediaType);
            Assert.True(mp3.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult().Length > 1000);
        }

        [Fact]
        public void Usage_GrowsAfterARun_AndAUserOverTheQuotaGetsNoProcessing()
        {
            FreshAppData();
            var user = WinUtils.GetUserNameHashId();
            var client = new WinWhisperWebApiClient();
            client.InitializeSession();
            var before = client.GetUserProfile(user).TotalThisMonthBytes;
            AppDriver.Run(new[] { "I Accept" },
                Do(d => Clipboard.SetText("counted words")),
                Do(d => d.Click("butProcessTextInClipBoard")));
            // Usage grows by the character count of the processed text: "counted words" adds 13 to
            // this month's total.
            Assert.Equal(before + "counted words".Length, client.GetUserProfile(user).TotalThisMonthBytes);

            // One more usage of a full month's quota pushes the total past the limit whatever it
            // was before.
            var usages = new UserUsages { new UserUsage { Timestamp = DateTime.UtcNow, Bytes = client.GetGlobalSettings().MaxCharactersPerMonth } };
            client.AddUsage(null, usages);
            try
            {
                bool recordEnabled = true;
                // Both "OK" answers are used, one for each of the two quota dialogs that are
                // asserted on below. The record button is disabled and the clipboard text is left
                // untouched.
                var driver = AppDriver.Run(new[] { "OK", "OK" },
                    Do(d => recordEnabled = d.Get<Button>("butRecord").Enabled),
                    Do(d => Clipboard.SetText("not processed")),
                    Do(d => d.Click("butProcessTextInClipBoard")),
                    ReadClipboard);
                Assert.False(recordEnabled);
                Assert.Equal(2, driver.Dialogs.Count(t => t.Contains("You have reached your monthly quota")));
                Assert.Equal("not processed", Clip);
            }
            finally
            {
                // Deleting the profile clears the over-quota usage, so later tests for this user
                // start below the limit.
                UserProfileAccess.Delete(user);
            }
        }
    }
}
