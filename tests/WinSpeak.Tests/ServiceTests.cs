/*
 * Calls WinWhisperWebApiClient and AutoUpdateManager directly, without the window, and checks what
 * the service stores and serves: sessions, profiles, usage totals, user actions, published pages
 * and texts or templates. xUnit makes a new instance for each test, so each test gets its own
 * _client, while _http is static and shared by all of them. Every test works on the profile of the
 * current OS user, keyed by WinUtils.GetUserNameHashId, so tests that change usage read a "before"
 * total rather than assume one.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using WinSpeak.Model;
using WinSpeakLib.Model;
using WinSpeakWinApp;
using Xunit;

namespace WinSpeak.Tests
{
    /// <summary>
    /// WinWhisperWebApiClient and AutoUpdateManager against the running stand-in server.
    /// </summary>
    [Collection("App")]
    public class ServiceTests
    {
        readonly WinWhisperWebApiClient _client = new WinWhisperWebApiClient();
        static readonly HttpClient _http = new HttpClient();

        [Fact]
        public void Session_CreatesTheProfileOfANewUser_AndUpdateUserProfileStoresIt()
        {
            var user = WinUtils.GetUserNameHashId();
            // Deleting the profile first makes InitializeSession create it anew, so the zero
            // totals and null license key below describe a new user.
            UserProfileAccess.Delete(user);
            var session = _client.InitializeSession();
            Assert.Equal(user, session.UserName);
            Assert.Equal(100000, session.GlobalSettings.MaxCharactersPerMonth);

            var profile = _client.GetUserProfile(user);
            Assert.Equal(0, profile.GrandTotalBytes);
            Assert.Null(profile.LicenseKey);

            // Usage counts characters, so "12345" adds 5.
            profile.Usages.AddUsage("12345");
            Assert.True(_client.UpdateUserProfile(profile));
            // The 5 is only read back after UpdateUserProfile, so it proves the profile was stored
            // and not just changed locally.
            Assert.Equal(5, _client.GetUserProfile(user).TotalThisMonthBytes);
        }

        [Fact]
        public void AddUsage_GrowsThisMonthsTotal_AndTheQuotaRuleReportsAProfilePastIt()
        {
            var user = WinUtils.GetUserNameHashId();
            _client.InitializeSession();
            var before = _client.GetUserProfile(user).TotalThisMonthBytes;
            var usages = new UserUsages();
            usages.AddUsage("abc");
            Assert.True(_client.AddUsage(null, usages));
            // Sending the same three-character usages twice counts twice, giving before + 6, so
            // repeated calls are not deduplicated.
            Assert.True(_client.AddUsage(null, usages));
            Assert.Equal(before + 6, _client.GetUserProfile(user).TotalThisMonthBytes);

            var settings = _client.GetGlobalSettings();
            // Exactly MaxCharactersPerMonth is still allowed. Only one character more reports the
            // profile as past the quota.
            Assert.False(settings.ConvertToManyCharactersForTheMonthlyQuota(settings.MaxCharactersPerMonth));
            Assert.True(settings.ConvertToManyCharactersForTheMonthlyQuota(settings.MaxCharactersPerMonth + 1));
        }

        [Fact]
        public void AddUserActions_LandsInTheUserActionsBlob()
        {
            // A new GUID in the marker ties the match to this call, even though the blob keeps
            // lines from earlier runs.
            var marker = "actions-" + Guid.NewGuid();
            Assert.True(_client.AddUserActions(new UserActions { new UserAction { ActionType = UserActionType.Start, Username = marker } }));
            Assert.Contains(marker, TestEnvironment.UserActionsBlob);
        }

        [Fact]
        public void PublishAudio_WithAndWithoutAnMp3_ServesTheFilledPage()
        {
            // The space, "&", "#" and accented letter in the file name check that the MP3's URL
            // still resolves to the uploaded file.
            var mp3 = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + " a&b #1 é.mp3");
            File.WriteAllBytes(mp3, new byte[] { 0xFF, 0xFB, 0x90, 0x00 });
            var info = new PublishedInfo { Title = "My title", Text = "My text", HtmlFileName = $"WinSpeak.{Guid.NewGuid()}.html", Mp3FileName = mp3 };
            var (published, url) = _client.PublishAudio(null, info, false);
            Assert.True(published);
            var page = _http.GetStringAsync(url).GetAwaiter().GetResult();
            Assert.Contains("<h1>My title</h1>", page);
            Assert.Contains("My text", page);
            var mp3Url = page.Split('"').Single(s => s.EndsWith(".mp3"));
            // The served bytes must equal the four bytes written above, and the response is served
            // as audio/mpeg.
            Assert.Equal(new byte[] { 0xFF, 0xFB, 0x90, 0x00 }, _http.GetByteArrayAsync(mp3Url).GetAwaiter().GetResult());
            var response = _http.GetAsync(mp3Url).GetAwaiter().GetResult();
            Assert.Equal("audio/mpeg", response.Content.Headers.ContentType.MediaType);

            info = new PublishedInfo { Title = "Text only", Text = "Only text", HtmlFileName = $"WinSpeak.{Guid.NewGuid()}.html" };
            (published, url) = _client.PublishAudio(null, info, false);
            Assert.True(published);
            page = _http.GetStringAsync(url).GetAwaiter().GetResult();
            Assert.Contains("Only text", page);
            // Without an MP3 the page is still published, with an empty src.
            Assert.Contains("src=\"\"", page);

            info = new PublishedInfo { Title = "Locked", Text = "Locked text", HtmlFileName = $"WinSpeak.{Guid.NewGuid()}.html", HtmlPasswordFileName = $"WinSpeak.pw.{Guid.NewGuid()}.html", Password = "page secret" };
            (published, url) = _client.PublishAudio(null, info, true);
            Assert.True(published);
            page = _http.GetStringAsync(url).GetAwaiter().GetResult();
            Assert.Contains("'page secret'", page);
            Assert.Contains("Locked text", _http.GetStringAsync(page.Split('\'').Single(s => s.StartsWith("https://"))).GetAwaiter().GetResult());
        }

        [Fact]
        public void TextsTemplatesSettingsAndVoiceSamples_ComeFromTheService()
        {
            // Texts and templates are returned with their bracketed placeholders still unfilled.
            Assert.Contains("[AssemblyProduct] [LastVersion]", _client.GetLicense());
            Assert.Contains("[UserName]", _client.GetPrivacy());
            Assert.Contains("[MP3_URL]", _client.GetTemplate("Published"));
            Assert.Contains("[HTML_PAGE_URL]", _client.GetTemplate("AskPassword"));
            // An unknown template name returns an error string rather than throwing.
            Assert.StartsWith("GetTemplate error", _client.GetTemplate("NoSuchTemplate"));
            Assert.Equal("stand-in-openai-key", _client.GetGlobalSettings().OPENAI_API_KEY);
            Assert.NotEmpty(_client.GetVoiceSampleUrls());
        }

        [Fact]
        public void GetLastFLogViewerVersion_ReturnsTheServedVersion()
        {
            // The served version must equal the running assembly's version.
            Assert.Equal(WinUtils.AssemblyVersion, new AutoUpdateManager().GetLastFLogViewerVersion());
        }
    }
}
