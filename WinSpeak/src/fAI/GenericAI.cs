/*
 * Builds Completions on one OpenAIHttp client and routes every text operation through the private
 * Complete method. Complete fills three placeholders in the caller's system prompt, sends it with
 * the text to the chat endpoint and wraps the answer. The operations differ only in which
 * placeholders receive values; the model and prompt always come from the caller. CompletionResult
 * exposes the same answer as Text, Title and TranslatedText.
 */
namespace fAI
{
    /// <summary>
    /// Chat completion steps over the OpenAI API.
    /// </summary>
    public class GenericAI
    {
        public Completions Completions { get; }

        public GenericAI(int timeoutInSeconds, string apiKey)
        {
            // A timeout of zero or less leaves the HttpClient default.
            Completions = new Completions(new OpenAIHttp(apiKey, timeoutInSeconds));
        }
    }

    public class CompletionResult
    {
        /// <summary>
        /// The model's answer, null when the call failed.
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Both aliases return Text, so they are null too when the call failed.
        /// </summary>
        public string Title => Text;
        public string TranslatedText => Text;
    }

    /// <summary>
    /// Each step sends its system prompt, with [language], [destinationLanguage] and
    /// [bulletPointCount] filled, and the text as the user message.
    /// </summary>
    public class Completions
    {
        private readonly OpenAIHttp _http;

        internal Completions(OpenAIHttp http)
        {
            _http = http;
        }

        private CompletionResult Complete(string model, string systemPrompt, string text, string language,
            string destinationLanguage = "", int bulletPointCount = 0)
        {
            // Unset placeholders still get replaced: an empty destination language and "0" for the
            // count, so "[bulletPointCount] points" becomes "0 points" in Summarize.
            systemPrompt = systemPrompt.Replace("[language]", language)
                .Replace("[destinationLanguage]", destinationLanguage)
                .Replace("[bulletPointCount]", bulletPointCount.ToString());
            return new CompletionResult { Text = _http.ChatCompletion(model, systemPrompt, text) };
        }

        public string TextImprovement(string text, string language, string model, string systemPrompt) =>
            Complete(model, systemPrompt, text, language).Text;

        public CompletionResult GenerateTitle(string text, string language, string model, string systemPrompt) =>
            Complete(model, systemPrompt, text, language);

        public CompletionResult Summarize(string text, string language, string model, string systemPrompt) =>
            Complete(model, systemPrompt, text, language);

        public CompletionResult GenerateBulletPoints(int bulletPointCount, string text, string language, string model, string systemPrompt) =>
            Complete(model, systemPrompt, text, language, bulletPointCount: bulletPointCount);

        public CompletionResult Translate(string text, string language, string destinationLanguage, string model, string systemPrompt) =>
            Complete(model, systemPrompt, text, language, destinationLanguage);
    }
}
