using System.IO;

namespace fAI
{
    /// <summary>
    /// The OpenAI audio API: text to speech.
    /// </summary>
    public class OpenAI
    {
        public OpenAIAudio Audio { get; }

        public OpenAI(int timeoutInSeconds, string apiKey)
        {
            Audio = new OpenAIAudio(new OpenAIHttp(apiKey, timeoutInSeconds));
        }
    }

    public class OpenAIAudio
    {
        public OpenAISpeech Speech { get; }

        internal OpenAIAudio(OpenAIHttp http)
        {
            Speech = new OpenAISpeech(http);
        }
    }

    public class OpenAISpeech
    {
        private readonly OpenAIHttp _http;

        internal OpenAISpeech(OpenAIHttp http)
        {
            _http = http;
        }

        /// <summary>
        /// Speaks the text and returns the path of the mp3 file written in the temp folder.
        /// </summary>
        public string Create(string text, string voice, string model = "tts-1")
        {
            var response = _http.PostJson("/audio/speech", new { model, input = text, voice, response_format = "mp3" });
            response.EnsureSuccessStatusCode();
            var mp3File = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mp3");
            File.WriteAllBytes(mp3File, response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
            return mp3File;
        }
    }
}
