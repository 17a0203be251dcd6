/*
 * Calls WinSpeakLib against the server, whose chat completion answers with the first non-empty
 * line of the system prompt in brackets, followed by the user text. Each expected string therefore
 * shows which prompt line, after preprocessing, and which text a step sent. Transcription runs the
 * real sox and pocketsphinx there, so only non-empty text is checked. Storage tests name users
 * with a fresh Guid, so reruns do not meet earlier data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using WinSpeakLib.Model;
using Xunit;
using static WinSpeak.STTManager;

namespace WinSpeak.Tests
{
    public class STTManagerTests
    {
        /// <summary>
        /// Only forwarded; the server's chat endpoint reads nothing but the messages.
        /// </summary>
        const string Model = "gpt-4o-mini";
        const string KeyName = "OPENAI_API_KEY";
        readonly STTManager _sttManager = new STTManager();

        public STTManagerTests()
        {
            // xUnit creates a new instance for each test, so the static key is set before every
            // one.
            STTManager.OPENAI_API_KEY = TestEnvironment.OpenAIApiKey;
        }

        [Fact]
        public void ExtractTextFromAudio_TranscribesASpokenWavFile()
        {
            var wav = TestEnvironment.MakeSpeechWav("hello world, this is a test");
            string notified = null;
            var sttData = _sttManager.ExtractTextFromAudio(false, wav, "en", "English", notificator: text => notified = text);
            Assert.True(sttData.Succeeded);
            Assert.False(string.IsNullOrWhiteSpace(sttData.ExtractedText));
            Assert.Equal(sttData.ExtractedText, notified);
            // STTManager sends a ".wav" copy of the file, and that copy must be gone afterwards.
            Assert.False(File.Exists(wav + ".wav"));
        }

        [Fact]
        public void ExtractTextFromAudio_WithAtSign_TakesTheTextItself_AndImprovesItOnRequest()
        {
            // A leading "@" makes the text itself the transcript; with improvement off,
            // ImprovedText is "some text".
            var plain = _sttManager.ExtractTextFromAudio(false, "@some text", "en", "English");
            Assert.Equal("some text", plain.ImprovedText);

            // "[language]" in the prompt becomes "English", which shows up inside the brackets of
            // the answer.
            var improved = _sttManager.ExtractTextFromAudio(true, "@some text", "en", "English", Model, KeyName, "Improve this [language] text.", "Ann");
            Assert.True(improved.Succeeded);
            Assert.Equal("some text", improved.ExtractedText);
            Assert.Equal("[Improve this English text.] some text", improved.ImprovedText);
        }

        [Fact]
        public void ExtractTextFromAudio_ReturnsNull_WhenTranscriptionFails()
        {
            // sox rejects the file, the server answers 400, and ExtractTextFromAudio returns null.
            var wav = Path.GetTempFileName();
            File.WriteAllText(wav, "not audio");
            Assert.Null(_sttManager.ExtractTextFromAudio(false, wav, "en", "English"));
        }

        [Fact]
        public void ImproveText_FillsTheHostContextIntoThePrompt()
        {
            var properties = new Dictionary<string, string> { { "Application Type", "Microsoft Word" } };
            // The first line is kept because appHostContext is filled in as "Application Type:
            // Microsoft Word." from the dictionary; the French line is dropped for English;
            // "Improve." is sent but does not appear, since only the first line is echoed.
            var prompt = "#if(appHostContext) For [userFullName]: [appHostContext]\r\n#if(language=French) en francais\r\nImprove.";
            var sttData = _sttManager.ImproveText("hi", "English", "Ann", Model, KeyName, prompt, properties);
            Assert.Equal("[For Ann: Application Type: Microsoft Word.] hi", sttData.ImprovedText);
        }

        [Fact]
        public void AISteps_InTheOrderOfProcessRecording_FillTitleSummaryBulletPointsAndTranslation()
        {
            // Traced: the title is "[Title] text.", Summarize keeps "text" aside and makes
            // "[Summarize] text", bullet points are built from the summary, and Translate then
            // puts its own instruction in front of the title, the text and the bullet points.
            var sttData = new STTData { ImprovedText = "text" };
            sttData = _sttManager.GenerateTitle(sttData, "English", Model, KeyName, "Title");
            sttData = _sttManager.Summarize(sttData, "English", Model, KeyName, "Summarize");
            sttData = _sttManager.GenerateBulletPoints(3, sttData, "English", Model, KeyName, "Make [bulletPointCount] bullet points");
            sttData = _sttManager.Translate(sttData, "English", "French", Model, KeyName);

            const string translate = "[Translate the following English paragraph into French.] ";
            Assert.Equal(translate + "[Title] text.", sttData.Title);
            Assert.Equal("text", sttData.ImprovedTextNonSummarized);
            Assert.Equal(translate + "[Summarize] text", sttData.ImprovedText);
            Assert.Equal(translate + "[Make 3 bullet points] [Summarize] text", sttData.BulletPoints);
        }

        [Fact]
        public void AISteps_ThrowOnAnUnknownModelApiKeyName()
        {
            // An unknown key name fails with NullReferenceException, not a clearer exception.
            Assert.Throws<NullReferenceException>(() => _sttManager.Summarize(new STTData { ImprovedText = "t" }, "English", Model, "NO_SUCH_KEY", "s"));
        }

        [Fact]
        public void PreprocessIfDirectiveInPrompt_KeepsOrDropsLinesAndFillsPlaceholders()
        {
            var properties = new Dictionary<string, string> { { "a", "1" }, { "empty", "" } };
            // "[a]" becomes 1; #if(a) and #if(a=1) keep their lines without the directive, leaving
            // the leading space; the empty, missing and a=2 conditions drop theirs.
            var prompt = "start [a]\r\n#if(a) has a [a]\r\n#if(empty) no\r\n#if(missing) no\r\n#if(a=1) a is 1\r\n#if(a=2) no\r\nend";
            Assert.Equal("start 1\r\n has a 1\r\n a is 1\r\nend", PreprocessIfDirectiveInPrompt(prompt, properties));
        }

        [Fact]
        public void FormattedText_PutsBulletPointsFirst_AndFallsBackToExtractedText()
        {
            var nl = Environment.NewLine;
            // Each "* " item gets a line of its own, with a blank line before the improved text;
            // Replace removes spaces at line ends. Without ImprovedText, the extracted text is
            // used.
            Assert.Equal($"{nl}* one{nl}* two{nl}{nl}improved{nl}",
                new STTData { BulletPoints = "* one * two", ImprovedText = "improved", ExtractedText = "x" }.FormattedText.Replace(" " + nl, nl));
            Assert.Equal("extracted" + nl, new STTData { ExtractedText = "extracted" }.FormattedText);
        }
    }

    public class StorageTests
    {
        [Fact]
        public void UserProfileAccess_CreateGetUpdateExistsDelete()
        {
            var user = "test-" + Guid.NewGuid();
            var profile = new UserProfile();
            profile.Usages.AddUsage("abc");
            // A usage two years old adds only to the grand total: 3 bytes for "abc" plus 10 gives
            // 13, while today, month and year stay at 3; the two usages fall in two monthly
            // summaries.
            profile.Usages.Add(new UserUsage { Timestamp = DateTime.UtcNow.AddYears(-2), Bytes = 10 });
            UserProfileAccess.Create(user, profile);

            var stored = UserProfileAccess.Get(user);
            Assert.Equal(13, stored.GrandTotalBytes);
            Assert.Equal(3, stored.TotalTodayBytes);
            Assert.Equal(3, stored.TotalThisMonthBytes);
            Assert.Equal(3, stored.TotalThisYearBytes);
            Assert.Equal(2, stored.MonthlySummaries.Count);

            stored.Usages.AddUsage("de");
            UserProfileAccess.Update(user, stored);
            // "de" adds 2 bytes: 3 + 2 = 5.
            Assert.Equal(5, UserProfileAccess.Get(user).TotalThisMonthBytes);

            Assert.True(UserProfileAccess.Exists(user));
            UserProfileAccess.Delete(user);
            Assert.False(UserProfileAccess.Exists(user));
        }

        [Fact]
        public void UserProfileAccess_AddUserActions_AppendsOneLinePerCall()
        {
            var user = "test-" + Guid.NewGuid();
            UserProfileAccess.AddUserActions(new UserActions { new UserAction { ActionType = UserActionType.Start, Username = user } });
            UserProfileAccess.AddUserActions(new UserActions { new UserAction { ActionType = UserActionType.End, Username = user } });
            var lines = TestEnvironment.UserActionsBlob.Split('\n').Where(l => l.Contains(user)).ToList();
            // One line per call, in call order: Start is written as 0, End as 1.
            Assert.Equal(2, lines.Count);
            Assert.Contains("\"ActionType\":0", lines[0]);
            Assert.Contains("\"ActionType\":1", lines[1]);
        }

        [Fact]
        public void UserProfileAccess_PublishesTextAndFiles_AndServesThemBack()
        {
            var info = new PublishedInfo { HtmlFileName = $"page.{Guid.NewGuid()}.html", Text = "<p>page</p>" };
            // The local copy goes to the temp folder under HtmlFileName.
            var local = info.CreateLocalFile();
            Assert.Equal(Path.Combine(Path.GetTempPath(), info.HtmlFileName), local);
            Assert.Equal("<p>page</p>", File.ReadAllText(local));

            Assert.Equal("https://host/Administration/publish?fileName=" + info.HtmlFileName, UserProfileAccess.PublishAsText("ann", info, "host"));
            Assert.Equal("<p>page</p>", UserProfileAccess.GetPublishedTextFileContent(info.HtmlFileName));

            File.WriteAllBytes(local, new byte[] { 1, 2, 3 });
            // A published file is stored under the user name, a dot and the file name, and is
            // fetched back by that name.
            Assert.Equal("https://host/Administration/publishFile?fileName=ann." + info.HtmlFileName, UserProfileAccess.PublishFile("ann", local, "host"));
            var content = new MemoryStream();
            UserProfileAccess.GetPublishedBinFileContent("ann." + info.HtmlFileName).CopyTo(content);
            Assert.Equal(new byte[] { 1, 2, 3 }, content.ToArray());
        }

        [Fact]
        public void KeyManager_EncodeThenDecode_GivesTheInputBack_AndABrokenKeyThrows()
        {
            // The encoded form starts with a backtick; decoding also accepts plain base64 without
            // it, while a backtick in front of doubly encoded text throws.
            var encoded = KeyManager.EncodeStringToBase64X("a key", 2);
            Assert.StartsWith("`", encoded);
            Assert.Equal("a key", KeyManager.DecodeStringToBase64X(encoded));
            Assert.Equal("plain", KeyManager.DecodeStringToBase64X(KeyManager.StringToBase64("plain")));
            Assert.ThrowsAny<Exception>(() => KeyManager.DecodeStringToBase64X("`" + KeyManager.StringToBase64(KeyManager.StringToBase64("no marker"))));
        }
    }
}
