using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace fAI
{
    /// <summary>
    /// Calls the OpenAI REST API at OPENAI_BASE_URL (default the public one).
    /// </summary>
    internal class OpenAIHttp
    {
        public static string BaseUrl => (Environment.GetEnvironmentVariable("OPENAI_BASE_URL") ?? "https://api.openai.com/v1").TrimEnd('/');

        private readonly HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// timeoutInSeconds of -1 keeps the HttpClient default.
        /// </summary>
        public OpenAIHttp(string apiKey, int timeoutInSeconds)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
            if (timeoutInSeconds > 0)
                _httpClient.Timeout = TimeSpan.FromSeconds(timeoutInSeconds);
        }

        public HttpResponseMessage Post(string path, HttpContent content)
        {
            return _httpClient.PostAsync(BaseUrl + path, content).GetAwaiter().GetResult();
        }

        public HttpResponseMessage PostJson(string path, object body)
        {
            return Post(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Returns the answer of the model to the system prompt and the user text, or null when
        /// the call fails.
        /// </summary>
        public string ChatCompletion(string model, string systemPrompt, string text)
        {
            var response = PostJson("/chat/completions", new
            {
                model,
                messages = new[] { new { role = "system", content = systemPrompt }, new { role = "user", content = text } }
            });
            if (!response.IsSuccessStatusCode)
                return null;
            var json = JObject.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            return (string)json["choices"][0]["message"]["content"];
        }
    }
}
