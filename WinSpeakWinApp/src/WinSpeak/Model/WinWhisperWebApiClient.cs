/*
 * Wraps blocking HTTPS calls to the Administration endpoints of a web service for user profiles,
 * actions, usage, settings, texts, sessions and publishing. Every call goes through one shared
 * static HttpClient and waits synchronously for the result, and each call except the two publish
 * wrappers is timed by a MeasureTime scope. Apart from GetUserProfile, user-specific calls name
 * the user by WinUtils.GetUserNameHashId rather than by any field of the profile passed in.
 * PublishAudio chains PublishFile uploads: first the MP3, then an HTML page from the "Published"
 * template that embeds the MP3 URL, and optionally a password page that wraps the HTML URL.
 * Failures surface in different ways: privacy, license and template reads return a message string,
 * voice samples rethrow a new exception, and the remaining calls let exceptions propagate or
 * return a false flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using DynamicSugar;
using MimeTypes;
using Newtonsoft.Json;
using WinSpeakLib.Model;
using WinSpeakWinApp;

namespace WinSpeak.Model
{
    public class WinWhisperWebApiClient
    {
        /// <summary>
        /// Shared by every instance and every call, so connections are pooled across requests
        /// instead of a new client being made per call.
        /// </summary>
        static HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// Logs the text with the caller's member name and returns the same text unchanged, so it
        /// can wrap a URL or a JSON payload inline. A null text is logged as an empty string but is
        /// still returned as null.
        /// </summary>
        public string Trace(string text, [CallerMemberName] string methodName = null)
        {
            WinUtils.Trace(text ?? "", this, methodName);
            return text;
        }

        /// <summary>
        /// Read from the environment on every access, so a change to WINSPEAK_HOST within the
        /// process affects later calls; when the variable is unset, the fixed default host is used.
        /// </summary>
        public string HostName { get => Environment.GetEnvironmentVariable("WINSPEAK_HOST") ?? "service.example"; }

        public UserProfile GetUserProfile(string username)
        {
            using (var measure = new MeasureTime())
            {
                string url = Trace($"https://{HostName}/Administration/userProfile?userName={username}");
                // GetStringAsync throws on a non-success status, and blocking on .Result wraps
                // that error in an AggregateException for the caller.
                string jsonString = _httpClient.GetStringAsync(url).Result;
                return JsonConvert.DeserializeObject<UserProfile>(Trace(jsonString));
            }
        }

        /// <summary>
        /// Returns only whether the status code was a success; the response body is ignored, and
        /// transport errors still throw.
        /// </summary>
        public bool UpdateUserProfile(UserProfile userProfile)
        {
            using (var measure = new MeasureTime())
            {
                string url = Trace($"https://{HostName}/Administration/userProfile?userName="+WinUtils.GetUserNameHashId());
                var postData = JsonConvert.SerializeObject(userProfile);
                var response = _httpClient.PostAsync(url, new StringContent(postData, Encoding.UTF8, "application/json")).Result;
                return response.IsSuccessStatusCode;
            }
        }

        public bool AddUserActions(UserActions userAction)
        {
            using (var measure = new MeasureTime())
            {
                string url= Trace($"https://{HostName}/Administration/userActions?userName="+WinUtils.GetUserNameHashId());
                var postData = JsonConvert.SerializeObject(userAction);
                var response = _httpClient.PostAsync(url, new StringContent(postData, Encoding.UTF8, "application/json")).Result;
                return response.IsSuccessStatusCode;
            }
        }

        public bool AddUsage(UserProfile userProfile, UserUsages userUsages)
        {
            using (var measure = new MeasureTime())
            {
                string url = Trace($"https://{HostName}/Administration/usage?userName="+WinUtils.GetUserNameHashId());
                var postData = JsonConvert.SerializeObject(userUsages);
                // Unlike the other writes, usage is sent with PUT, and only the usages object
                // forms the body.
                var response = _httpClient.PutAsync(url, new StringContent(postData, Encoding.UTF8, "application/json")).Result;
                return response.IsSuccessStatusCode;
            }
        }

        public (bool success, string url) Publish(UserProfile userProfile, PublishedInfo publishedInfo)
        {
            using (var measure = new MeasureTime())
            {
                string url = Trace($"https://{HostName}/Administration/publish?userName="+WinUtils.GetUserNameHashId());
                var postData = JsonConvert.SerializeObject(publishedInfo);
                Trace($"Publishing info: {postData}");
                var response = _httpClient.PostAsync(url, new StringContent(postData, Encoding.UTF8, "application/json")).Result;
                // On success the raw response body is taken as the published URL; on failure the
                // body is not read.
                if (response.IsSuccessStatusCode)
                {
                    var publishedUrl = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    Trace($"Published URL: {publishedUrl}");
                    return (true, publishedUrl);
                }
                else
                {
                    return (false, null);
                }
            }
        }

        /// <summary>
        /// The headers dictionary must be non-null because it is always enumerated. Its entries go
        /// on the request headers, not on the content, and formData may be null for a request
        /// without a body.
        /// </summary>
        private static HttpRequestMessage CreateHttpRequest(HttpMethod method, string url, Dictionary<string, string> headers, MultipartFormDataContent formData)
        {
            var request = new HttpRequestMessage(method, url);

            if (formData is not null)
                request.Content = formData;

            foreach (var header in headers)
                request.Headers.Add(header.Key, header.Value);

            return request;
        }

        public (bool success, string url) PublishAudio(UserProfile userProfile, PublishedInfo publishedInfo, bool passwordMode)
        {
            // PublishFile returns (true, "") for an empty file name, so a missing MP3 name still
            // leads to an HTML page with an empty MP3_URL.
            var (mp3Published, mp3Url) = this.PublishFile(userProfile, publishedInfo.Mp3FileName);

            if (mp3Published)
            {
                var parameters = new Dictionary<string, string>
                {
                    { "TITLE", publishedInfo.Title },
                    { "TEXT", publishedInfo.Text },
                    { "MP3_URL", mp3Url },
                    { "USER_NAME", WinUtils.GetUserNameHashId() }
                };

                // CreateInstanceContent's result is used as a local file path, because PublishFile
                // opens it with a FileStream.
                var htmlFile = new TemplateManager("Published").
                    CreateInstanceContent(parameters, publishedInfo.HtmlFileName);
                var (htmlPublished, htmlUrl) = this.PublishFile(userProfile, htmlFile);

                // In password mode the caller receives only the password page's URL; the plain
                // HTML page is still uploaded, and its URL is reachable only through the password
                // page's HTML_PAGE_URL parameter.
                if (passwordMode)
                {
                    if (htmlPublished)
                    {
                        var passwordParameters = new Dictionary<string, string>
                        {
                            { "HTML_PAGE_URL", htmlUrl },
                            { "PASSWORD", publishedInfo.Password }
                        };

                        var passwordHtmlFile = new TemplateManager("AskPassword").
                            CreateInstanceContent(passwordParameters, publishedInfo.HtmlPasswordFileName);
                        var (passwordHtmlPublished, passwordHtmlUrl) = this.PublishFile(userProfile, passwordHtmlFile);

                        return (passwordHtmlPublished, passwordHtmlUrl);
                    }
                }
                else
                    if (htmlPublished)
                    return (htmlPublished, htmlUrl);
            }
            
            // Reached when the MP3 or HTML upload fails, in either mode.
            return (false, null);
        }

        private (bool success, string url) PublishFile(UserProfile userProfile, string fileName)
        {
            // An empty name counts as nothing to upload and is reported as success with an empty
            // URL, not as an error.
            if (string.IsNullOrEmpty(fileName))
                return (true, "");
            string fieldName = "file";

            using (var measure = new MeasureTime())
            {
                string url = Trace($"https://{HostName}/Administration/publishFile?userName="+WinUtils.GetUserNameHashId());

                WinUtils.Trace($"fileName: {fileName}, url: {url}", this);
                using (var formData = new MultipartFormDataContent())
                {
                    // FileMode.Open throws if the file does not exist. The nested usings keep the
                    // stream open until the response has been read, and dispose it on every return
                    // path.
                    using (var fileStream = new FileStream(fileName, FileMode.Open))
                    {
                        using (var fileContent = new StreamContent(fileStream, bufferSize: 65536))
                        {
                            // The MIME type is looked up from the file's extension, and the part
                            // is sent under the form field "file" with the bare file name, without
                            // its directory.
                            fileContent.Headers.ContentType = new MediaTypeHeaderValue(MimeTypeMap.GetMimeType(fileName));

                            formData.Add(fileContent, fieldName, Path.GetFileName(fileName));

                            var headers = new Dictionary<string, string>();
                            var request = CreateHttpRequest(HttpMethod.Post, url, headers, formData);

                            var response = _httpClient.SendAsync(request).GetAwaiter().GetResult();

                            if (response.IsSuccessStatusCode)
                            {
                                var result= response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                                // The success body is taken as the URL of the uploaded file.
                                return (response.IsSuccessStatusCode, result);
                            }
                            else
                            {
                                // The error body is read only to be logged with the status, reason
                                // and URL; the caller just gets (false, null).
                                var error = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                                WinUtils.TraceError($"Error publishing file {fileName}: {response.StatusCode} - {response.ReasonPhrase}, {error}, url: {url}", this);
                                return (false, null);
                            }
                        }
                    }
                }
            }
        }

        public GlobalSettings GetGlobalSettings()
        {
            using (var measure = new MeasureTime())
            {
                var url = Trace($"https://{HostName}/Administration/settings");
                var jsonString = _httpClient.GetStringAsync(url).Result;
                return JsonConvert.DeserializeObject<GlobalSettings>(Trace(jsonString));
            }
        }

        public List<string> GetVoiceSampleUrls()
        {
            using (var measure = new MeasureTime())
            {
                try
                {
                    string url = $"https://{HostName}/Administration/voiceSamples";
                    // Any failure, including a network, HTTP status or JSON error, is replaced by
                    // a plain Exception that keeps only the original message.
                    return JsonConvert.DeserializeObject<List<string>>(_httpClient.GetStringAsync(url).Result);
                }
                catch (Exception e)
                {
                    throw new Exception($"Voice sample URLs not available. ({e.Message})");
                }
            }
        }

        public string GetPrivacy()
        {
            using (var measure = new MeasureTime())
            {
                try
                {
                    string url = $"https://{HostName}/Administration/privacy";
                    return _httpClient.GetStringAsync(url).Result;
                }
                catch (Exception e)
                {
                    // On failure the error message is returned in place of the text, so callers
                    // get a string either way.
                    return $"Privacy text not available. ({e.Message})";
                }
            }
        }

        public string GetLicense()
        {
            using (var measure = new MeasureTime())
            {
                try
                {
                    string url = $"https://{HostName}/Administration/license";
                    return _httpClient.GetStringAsync(url).Result;
                }
                catch (Exception e)
                {
                    return $"License text not available. ({e.Message})";
                }
            }
        }

        public string GetTemplate(string name)
        {
            using (var measure = new MeasureTime())
            {
                try
                {
                    string url = $"https://{HostName}/Administration/template?name="+name;
                    return _httpClient.GetStringAsync(url).Result;
                }
                catch (Exception e)
                {
                    // A failure returns an error string, which the caller receives as if it were
                    // template content.
                    return $"GetTemplate error ({e.Message})";
                }
            }
        }

        public Session InitializeSession()
        {
            using (var measure = new MeasureTime())
            {
                var requestBody = new SessionInit
                {
                    Username = WinUtils.GetUserNameHashId()
                };

                var url = Trace($"https://{HostName}/Administration/session");
                // The status code is not checked: whatever body comes back is deserialized as the
                // session.
                var jsonString = _httpClient.PostAsync(url, new StringContent(JsonConvert.SerializeObject(requestBody), System.Text.Encoding.UTF8, "application/json"))
                    .GetAwaiter().GetResult().Content.ReadAsStringAsync().GetAwaiter().GetResult();

                return JsonConvert.DeserializeObject<Session>(Trace(jsonString));
            }
        }
    }
}
