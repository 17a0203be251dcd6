/*
 * Sends an audio file as multipart form data to the transcriptions endpoint and returns the
 * transcript. An error status comes back as Success false rather than an exception, while a
 * network failure or timeout from the HTTP call still throws.
 */
using System.IO;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace fAI
{
    public class SpeechToTextResult
    {
        public string Text { get; set; }
        /// <summary>
        /// Defaults to true, so only the failure path has to set it.
        /// </summary>
        public bool Success { get; set; } = true;
    }

    /// <summary>
    /// Transcribes an audio file with the OpenAI audio transcriptions API (whisper-1).
    /// </summary>
    public class WhisperSpeechToText
    {
        private readonly OpenAIHttp _http;

        public WhisperSpeechToText(string apiKey, int timeoutInSeconds)
        {
            _http = new OpenAIHttp(apiKey, timeoutInSeconds);
        }

        /// <summary>
        /// Returns Success false when the API refuses the file.
        /// </summary>
        public SpeechToTextResult ExtractText(string audioFilePath, string languageCode)
        {
            using (var form = new MultipartFormDataContent())
            using (var file = new StreamContent(File.OpenRead(audioFilePath)))
            {
                form.Add(file, "file", Path.GetFileName(audioFilePath));
                form.Add(new StringContent("whisper-1"), "model");
                // The language field is optional and is left out of the form when the code is
                // empty.
                if (!string.IsNullOrEmpty(languageCode))
                    form.Add(new StringContent(languageCode), "language");
                var response = _http.Post("/audio/transcriptions", form);
                if (!response.IsSuccessStatusCode)
                    return new SpeechToTextResult { Success = false };
                var json = JObject.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                return new SpeechToTextResult { Text = (string)json["text"] };
            }
        }
    }
}
