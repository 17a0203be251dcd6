/*
 * Runs the main window through AppDriver against the server in stubs/Server, each test from a
 * fresh app-data folder, so the first start always shows the licence and most answer lists begin
 * with "I Accept". Results are read from what the program leaves behind: options.json, the
 * registry Run value, the user-actions blob, Opened (the files and addresses it asked to open) and
 * the dialog texts AppDriver records. Runs that should end the process go through RunProgram with
 * arguments in the form AppDriver.Main reads. Main returns 2 when the program does not end the
 * process itself, so exit code 0 means the program ended it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using WinSpeakCore.Common;
using WinSpeakLib.Model;
using WinSpeakWinApp;
using Xunit;
using static WinSpeak.Tests.AppDriver;
using static WinSpeak.Tests.TestEnvironment;

namespace WinSpeak.Tests
{
    /// <summary>
    /// The main window as Program creates it, played by AppDriver under Xvfb.
    /// </summary>
    public class AppTests
    {
        /// <summary>
        /// Reads options.json from disk on each call, so an assert sees what the program last
        /// wrote, not what the form holds.
        /// </summary>
        static JObject SavedOptions(string dataPath) => JObject.Parse(File.ReadAllText(Path.Combine(dataPath, "options.json")));

        [Fact]
        public void Start_ShowsTheLicenceOnce_ThenTheUserAndRestoresTheCheckboxes()
        {
            var dataPath = FreshAppData();
            // The value is removed first, so the assert on it below shows this start wrote it;
            // false keeps DeleteValue from throwing when it is absent.
            Registry.CurrentUser.CreateSubKey(AppStartManager.RunKey).DeleteValue("WinSpeak", false);
            string output = null;
            // The step runs only after tmrInitializeApp has ticked, so the output already holds
            // the user lines; the checkbox changes are saved when AppDriver closes the window
            // after the last step.
            var first = AppDriver.Run(new[] { "I Accept" }, Do(d =>
            {
                output = d.Output;
                d.Get<CheckBox>("chkSummerize").Checked = true;
                d.Get<CheckBox>("chkImprove").Checked = false;
            }));
            // Single proves the licence was the only dialog of the first run.
            Assert.Contains("WinSpeak 1.0.0.0 - License Agreement", first.Dialogs.Single());
            Assert.Contains("User approved license", (string)SavedOptions(dataPath)["LicenseApproved"]);
            Assert.Equal("1.0.0.0", (string)SavedOptions(dataPath)["AssemblyVersionApproved"]);
            Assert.Contains("WinSpeakWinApp.exe", (string)Registry.CurrentUser.OpenSubKey(AppStartManager.RunKey).GetValue("WinSpeak"));
            Assert.Contains("UserName: " + WinUtils.GetUserNameHashId(), output);
            Assert.Contains("This month: ", output);
            Assert.Contains("Alt + Ctrl + S", output);
            Assert.True(File.Exists(Path.Combine(dataPath, "prompts.json")));
            Assert.True(File.Exists(Path.Combine(dataPath, "WinWhisperApp.Update.exe")));

            ForgetLoadedOptions();
            bool summarize = false, improve = true;
            var second = AppDriver.Run(new string[0], Do(d =>
            {
                summarize = d.Get<CheckBox>("chkSummerize").Checked;
                improve = d.Get<CheckBox>("chkImprove").Checked;
            }));
            Assert.Empty(second.Dialogs);
            Assert.True(summarize);
            Assert.False(improve);

            // The service unreachable: the start fails before the checkboxes are restored, and
            // closing keeps the saved ones.
            ForgetLoadedOptions();
            // Nothing listens on port 1, so the start fails; two OK answers cover the dialogs that
            // follow, and the first of them holds the error.
            WithVariable("WINSPEAK_HOST", "localhost:1", () =>
                Assert.Contains("Error initializing application", AppDriver.Run(new[] { "OK", "OK" }).Dialogs[0]));
            // Only Summarize remains: the first run saved Summarize on and Improve off, and the
            // failed start does not overwrite that.
            Assert.Equal(WorkflowOperation.Summarize, SavedOptions(dataPath)["UserWorkflow"].ToObject<List<WorkflowOperation>>().Single());
        }

        [Fact]
        public void DecliningTheLicence_EndsTheProgram()
        {
            var dataPath = FreshAppData();
            // Declining is followed by an OK for the next dialog; no options.json is written,
            // since nothing was approved.
            var (exitCode, output) = RunProgram("\"I Do Not Accept\" OK");
            Assert.Equal(0, exitCode);
            Assert.False(File.Exists(Path.Combine(dataPath, "options.json")));
        }

        [Fact]
        public void ToolsMenu_OptionsDialogSaves_EditFilesOpenThem()
        {
            var dataPath = FreshAppData();
            var optionsFile = Path.Combine(dataPath, "options.json");
            // Deleting options.json first lets the third step prove that closing the options
            // dialog with OK writes it again. The last step returns false, and is retried each
            // tick, until the prompts file shows up in Opened.
            AppDriver.Run(new[] { "I Accept", "OK" },
                Do(d => File.Delete(optionsFile)),
                Do(d => d.Click("optionsDialog")),
                Do(d => Assert.True(File.Exists(optionsFile))),
                Do(d => d.Click("editOptionsFileToolStripMenuItem")),
                Do(d => d.Click("editPromptsFileToolStripMenuItem")),
                d => Opened.Contains("prompts.json"));
            Assert.Equal(new[] { optionsFile, Path.Combine(dataPath, "prompts.json") }, Opened.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void ResetConfiguration_DeletesTheFilesAndRestarts()
        {
            var dataPath = FreshAppData();
            // Yes confirms the reset; exit code 0 together with a live WinSpeakWinApp.exe
            // afterwards shows that the program restarted itself.
            var (exitCode, output) = RunProgram("\"I Accept\" Yes --click resetConfigurationToolStripMenuItem");
            Assert.Equal(0, exitCode);
            Assert.True(KillProgram(Path.Combine(Bin, "WinSpeakWinApp.exe")));
            // The restarted program may already have written options.json again, so the check is
            // only that no licence approval survives.
            Assert.False(File.Exists(Path.Combine(dataPath, "options.json")) && SavedOptions(dataPath)["LicenseApproved"].Type == JTokenType.String);
        }

        [Fact]
        public void HelpMenu_LicencePrivacyWebSiteAndAbout()
        {
            var dataPath = FreshAppData();
            // Answers in order: the licence at start, the licence from the menu, the privacy
            // policy, then OK for About; opening the web site shows no dialog, so the last step
            // waits for Opened.
            var driver = AppDriver.Run(new[] { "I Accept", "I Accept", "I Accept", "OK" },
                Do(d => d.Click("licenseToolStripMenuItem")),
                Do(d => d.Click("privacyToolStripMenuItem")),
                Do(d => d.Click("webSiteToolStripMenuItem")),
                Do(d => d.Click("aboutToolStripMenuItem")),
                d => Opened.Length > 0);
            Assert.Contains("License Agreement", driver.Dialogs[1]);
            // The privacy dialog (Dialogs[2]) also shows the user's hash id.
            Assert.Contains("User: " + WinUtils.GetUserNameHashId(), driver.Dialogs[2]);
            Assert.StartsWith("Privacy Policy", driver.Dialogs[2]);
            Assert.Contains("Version 1.0.0.0", driver.Dialogs[3]);
            Assert.Contains("User approved privacy", (string)SavedOptions(dataPath)["PrivacyApproved"]);
            Assert.Equal("https://service.example\n", Opened);
        }

        [Fact]
        public void DecliningThePrivacyPolicy_EndsTheProgram()
        {
            FreshAppData();
            // The privacy dialog is opened by the menu click after the licence has been accepted;
            // declining it ends the process with exit code 0.
            var (exitCode, output) = RunProgram("\"I Accept\" \"I Do Not Accept\" OK --click privacyToolStripMenuItem");
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void CheckForUpdate_SaysLatest_OrStartsTheUpdaterOnTheProgram()
        {
            var dataPath = FreshAppData();
            var driver = AppDriver.Run(new[] { "I Accept", "OK" }, Do(d => d.Click("checkForUpdateToolStripMenuItem")));
            // Dialogs[0] is the start-up licence, so the update answer is Dialogs[1].
            Assert.Contains("You have the latest version.", driver.Dialogs[1]);

            // Another version, published on the service, where the downloads host is pointed at it.
            var versionFile = $"version.{Guid.NewGuid()}";
            // The version text is published straight through the library, so the download URL
            // below can serve it.
            UserProfileAccess.PublishAsText("tests", new PublishedInfo { HtmlFileName = versionFile, Text = "[assembly: AssemblyFileVersion(\"9.9.9.9\")]" }, "");
            var updaterArguments = Path.Combine(dataPath, "updater.args");
            // The trailing "&" makes whatever the program appends after the downloads host fall
            // into a further query parameter, leaving fileName unchanged. Because the last step
            // never completes, the run ends only when the program closes itself after starting the
            // updater.
            WithVariable("WINSPEAK_DOWNLOADS_HOST", $"{Environment.GetEnvironmentVariable("WINSPEAK_HOST")}/Administration/publish?fileName={versionFile}&", () =>
                driver = AppDriver.Run(new[] { "Yes" },
                    Do(d => File.WriteAllText(Path.Combine(dataPath, "WinWhisperApp.Update.exe"), $"#!/bin/sh\necho \"$1\" > {updaterArguments}\n")),
                    Do(d => Run("chmod", "+x " + Path.Combine(dataPath, "WinWhisperApp.Update.exe"))),
                    Do(d => d.Click("checkForUpdateToolStripMenuItem")),
                    d => false));
            Assert.Contains("A new version 9.9.9.9 is available.", driver.Dialogs.Single());
            // The shell script stands in the updater's place and records its first argument, which
            // must be the running program's path.
            Assert.Equal(Path.Combine(Bin, "WinSpeakWinApp.exe") + "\n", File.ReadAllText(updaterArguments));
        }

        [Fact]
        public void Updater_DownloadsTheServedProgramOverThePath_AndStartsIt()
        {
            FreshAppData();
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // The dlls are copied so the program written into this folder can start there after
            // the update.
            foreach (var dll in Directory.GetFiles(Bin, "*.dll"))
                File.Copy(dll, Path.Combine(folder, Path.GetFileName(dll)));
            var target = Path.Combine(folder, "WinSpeakWinApp.exe");
            File.WriteAllText(target, "old build");
            var updater = $"\"{Path.Combine(Bin, "WinWhisperApp.Update.exe")}\" \"{target}\"";

            // A failed download leaves the old build in place.
            WithVariable("WINSPEAK_DOWNLOADS_HOST", Environment.GetEnvironmentVariable("WINSPEAK_DOWNLOADS_HOST") + "/missing", () =>
                Assert.Equal(1, Run("mono", updater, "\n").exitCode));
            Assert.Equal("old build", File.ReadAllText(target));

            var (exitCode, output) = Run("mono", updater, "\n");
            Assert.Equal(0, exitCode);
            Assert.Contains("WinSpeak was updated", output);
            // The server serves WINSPEAK_BUILD_EXE as WinSpeakWinApp.exe, so the target must now
            // hold exactly those bytes.
            Assert.Equal(File.ReadAllBytes(Environment.GetEnvironmentVariable("WINSPEAK_BUILD_EXE")), File.ReadAllBytes(target));
            Assert.True(KillProgram(target));
        }

        [Fact]
        public void DebugMenu_ClearOutput_AndQuitSavesTheStateAndSendsTheUserActions()
        {
            var dataPath = FreshAppData();
            // ActionType 1 is UserActionType.End (see StorageTests), so this counts this user's
            // end actions in the blob.
            Func<int> endActions = () => UserActionsBlob.Split('\n').Count(l => l.Contains("\"ActionType\":1,") && l.Contains(WinUtils.GetUserNameHashId()));
            var before = endActions();
            string output = null;
            // Only the licence needs an answer. The last step never completes, so the run ends
            // only because Quit closes the window, which must save the position and the checkbox
            // before that happens.
            AppDriver.Run(new[] { "I Accept" },
                Do(d => d.Click("showLastAudioFileNameToolStripMenuItem")),
                Do(d => d.Click("audioTestFileToolStripMenuItem")),
                Do(d => output = d.Output),
                Do(d => d.Click("clearOutputToolStripMenuItem")),
                Do(d => Assert.Equal("", d.Output)),
                Do(d => { d.Form.Left = 123; d.Get<CheckBox>("chkTranslate").Checked = true; }),
                Do(d => d.Click("quitToolStripMenuItem")),
                d => false);
            Assert.Contains("Last audio file: ", output);
            Assert.Contains("AliceCarInsurance.long.wav", output);
            Assert.Equal(123, (int)SavedOptions(dataPath)["WinLeft"]);
            Assert.Contains(WorkflowOperation.Translate, SavedOptions(dataPath)["UserWorkflow"].ToObject<List<WorkflowOperation>>());
            // Quitting sends exactly one further end action.
            Assert.Equal(before + 1, endActions());
        }
    }
}
