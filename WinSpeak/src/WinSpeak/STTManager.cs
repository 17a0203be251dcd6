/*
 * Turns recorded speech into text and reshapes it with a language model. ExtractTextFromAudio
 * copies the audio to a .wav file and sends it to Whisper, or takes the text after a leading '@'
 * as is. When asked to improve, it calls ImproveText, which fills in the system prompt's #if lines
 * and [name] tokens before asking for an improved text. Summarize, GenerateTitle,
 * GenerateBulletPoints and Translate all read ImprovedText and rewrite fields of the same STTData
 * in place, so they only make sense after extraction. STTData carries the texts and timings and
 * builds a display string from them.
 */
using DynamicSugar;
using fAI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using static System.Net.Mime.MediaTypeNames;

namespace WinSpeak
{
    public class STTManager
    {
        public class STTData
        {
            public DateTime TimeStamp { get; set; }
            public string ExtractedText { get; set; }
            public string ImprovedText { get; set; }

            /// <summary>
            /// A list of bullet points as string
            /// </summary>
            public string BulletPoints { get; set; }
            public string Title { get; set; }
            public string ImprovedTextNonSummarized { get; set; }
            [JsonIgnore]
            public bool Succeeded { get; set; }
            /// <summary>
            /// Speach to text API execution time in seconds
            /// </summary>
            public double ExtractionTimeInSeconds { get; set; }

            /// <summary>
            /// GPT improvement time in seconds
            /// </summary>
            public double ImprovementTimeInSeconds { get; set; }

            /// <summary>
            /// Puts the bullet points first, if there are any, then a blank line, then
            /// ImprovedText. When ImprovedText is null or empty, ExtractedText is used instead.
            /// </summary>
            public string FormattedText
            {
                get
                {
                    StringBuilder str = new StringBuilder();
                    // Example: BulletPoints "* a * b" becomes "\r\n* a \r\n* b" (each '*' starts a
                    // new line). AppendLine then ends it, and the blank line follows; the leading
                    // newline stays.
                    if (!string.IsNullOrEmpty(BulletPoints))
                    {
                        // The Replace here acts on the whole builder, not on the appended string,
                        // so it turns any "\r\n\r\n" or "\n\r\n" left by the inserted newlines
                        // into a single CRLF.
                        str.AppendLine(BulletPoints.Replace("*", System.Environment.NewLine + "*")).Replace("\r\n\r\n", "\r\n").Replace("\n\r\n", "\r\n");
                        str.AppendLine();
                    }

                    if (!string.IsNullOrEmpty(ImprovedText))
                        str.AppendLine(ImprovedText);
                    else
                        str.AppendLine(ExtractedText);
                    return str.ToString();
                }
            }
            public static void CopyToClipboard(string text)
            {
                if (string.IsNullOrEmpty(text))
                    return;               
            }

            public override string ToString()
            {
                return $"[{TimeStamp}] ExtractedText{ExtractedText}, ImprovedText: {ImprovedText}";
            }
        }

        /// <summary>
        /// These are static, so every STTManager shares them. ExtractTextFromAudio hands
        /// OPENAI_API_KEY to Whisper, so it must be set before any extraction.
        /// </summary>
        public static string OPENAI_API_KEY { get; set; }
        public static string GOOGLE_GENERATIVE_AI_API_KEY { get; set; }
       
        /// <summary>
        /// Genearates bullet points
        /// </summary>
        public STTData GenerateBulletPoints(int bulletPointCount, STTData sttData, string language, string model, string modelApiKey, string systemPrompt)
        {
            // The key is not modelApiKey itself; modelApiKey is passed to GetProperty on this
            // instance, and the string form of the result is used as the key.
            string apiKey = this.GetProperty(modelApiKey).ToString();
            GenericAI generator = new GenericAI(-1, apiKey);
            var result = generator.Completions.GenerateBulletPoints(bulletPointCount, sttData.ImprovedText, language, model, systemPrompt);
            // Overwrites any earlier bullet points. The same STTData instance is returned, so
            // callers may ignore the return value.
            sttData.BulletPoints = result.Text;
            return sttData;
        }

        public STTData Translate(STTData sttData, string language, string destinationLanguage, string model, string modelApiKey)
        {
            string apiKey = this.GetProperty(modelApiKey).ToString();
            GenericAI generator = new GenericAI(-1, apiKey);
            // The [language] and [destinationLanguage] tokens are not replaced here; the prompt
            // goes to the model as written, together with language and destinationLanguage.
            // ImprovedText is always translated and its earlier value is lost, while
            // ImprovedTextNonSummarized is left untouched.
            var result = generator.Completions.Translate(sttData.ImprovedText, language, destinationLanguage, model, @"
Translate the following [language] paragraph into [destinationLanguage].
 ===================================
            ");

            sttData.ImprovedText = result.TranslatedText;

            // Bullet points and title go through the same generator, but only when they are
            // non-empty, so a missing title or list costs no call.
            if (!string.IsNullOrEmpty(sttData.BulletPoints))
            {
                result = generator.Completions.Translate(sttData.BulletPoints, language, destinationLanguage, model, @"
Translate the following [language] paragraph into [destinationLanguage].
 ===================================
            ");
                sttData.BulletPoints = result.TranslatedText;
            }

            if (!string.IsNullOrEmpty(sttData.Title))
            {
                result = generator.Completions.Translate(sttData.Title, language, destinationLanguage, model, @"
Translate the following [language] paragraph into [destinationLanguage].
 ===================================
            ");
                sttData.Title = result.TranslatedText;
            }
            return sttData;
        }

        public STTData GenerateTitle(STTData sttData, string language, string model, string modelApiKey, string systemPrompt)
        {
            string apiKey = this.GetProperty(modelApiKey).ToString();
            GenericAI generator = new GenericAI(-1, apiKey);
            var result = generator.Completions.GenerateTitle(sttData.ImprovedText, language, model, systemPrompt);
            sttData.Title = result.Title;
            // Makes the title always end in a period, e.g. "Weekly plan" becomes "Weekly plan.". A
            // title that is already "Done." is left as it is. A null Title throws here.
            if (!sttData.Title.EndsWith("."))
                sttData.Title += ".";
            return sttData;
        }
        public STTData Summarize(STTData sttData, string language, string model, string modelApiKey, string systemPrompt)
        {
            string apiKey = this.GetProperty(modelApiKey).ToString();
            GenericAI generator = new GenericAI(-1, apiKey);
            var result = generator.Completions.Summarize(sttData.ImprovedText, language, model, systemPrompt);
            // Keeps the text from before the summary. Calling Summarize twice would overwrite this
            // with the first summary.
            sttData.ImprovedTextNonSummarized = sttData.ImprovedText;
            sttData.ImprovedText = result.Text;
            return sttData;
        }

        /// <summary>
        /// Inserts or replaces, so the last value written for a name wins.
        /// </summary>
        private static void AddToDic(Dictionary<string,string> d, string name, string value)
        {
            if (d.ContainsKey(name))
                d.Remove(name);
            d.Add(name, value);
        }

        public STTData ImproveText(string text, string language, string userFullName, string model, string modelApiKey, string systemPrompt,
            Dictionary<string, string> applicationHostContextProperties)
        {
            // 'System.Environment.UserName' doesn't return correct name for pc users of a domain

            string apiKey = this.GetProperty(modelApiKey).ToString();

            // Built before language, userFullName and appHostContext are added, so it lists only
            // the caller's entries. Each one becomes "key: value.\r\n"; {"app":"Word"} gives "app:
            // Word.\r\n".
            string appHostContextStr = "";
            if (applicationHostContextProperties != null) 
            {
                foreach (var kvp in applicationHostContextProperties)
                {
                    appHostContextStr += kvp.Key + ": " + kvp.Value + ".\r\n";
                }
            }
            if (applicationHostContextProperties == null)
                applicationHostContextProperties = new Dictionary<string, string>();
            // When the caller passed a dictionary, these writes land in that same object, which
            // keeps the three entries after the call.
            AddToDic(applicationHostContextProperties, "language", language);
            AddToDic(applicationHostContextProperties, "userFullName", userFullName);
            AddToDic(applicationHostContextProperties, "appHostContext", appHostContextStr);
            // Must run after the three entries are added, so that #if tests and [language],
            // [userFullName] and [appHostContext] tokens can see them.
            systemPrompt = PreprocessIfDirectiveInPrompt(systemPrompt, applicationHostContextProperties);

            GenericAI generator = new GenericAI(-1, apiKey);
            var improvedText = generator.Completions.TextImprovement(text, language, model, systemPrompt);
            // A null reply gives an STTData with Succeeded false and only TimeStamp set, not null.
            // Callers must check Succeeded.
            if (improvedText == null)
                return new STTData { TimeStamp = DateTime.UtcNow };
            else
                return new STTData { Succeeded = true, ExtractedText = text, ImprovedText = improvedText, TimeStamp = DateTime.UtcNow };
        }


        /// <summary>
        /// Works with simple if directive that has no else
        /// </summary>
        public static string PreprocessIfDirectiveInPrompt(string systemPrompt, Dictionary<string,string> properties)
        {
            // Each line whose trimmed start is "#if(" is a directive. "#if(name)rest" keeps rest
            // when name is present with a non-empty value. "#if(name=value)rest" keeps rest only
            // on an exact match after trimming. Lines that fail are dropped entirely. A directive
            // without ')' makes Substring throw.
            var lines = systemPrompt.SplitByCRLF();
            var procLines = new List<string>();

            foreach (var line in lines)
            {
                var trimmedLine = line.TrimStart();
                if (trimmedLine.StartsWith("#if("))
                {
                    string directive = trimmedLine.Substring(4).Trim();
                    int closeIndex = directive.IndexOf(')');
                    string name = directive.Substring(0, closeIndex).Trim();
                    if (name.Contains('='))
                    {
                        // Only the first two parts are used: "#if(a=b=c)" compares a with "b".
                        var nameAndValue = name.Split('=');
                        name = nameAndValue[0].Trim();
                        string value = nameAndValue[1].Trim();
                        if (properties.ContainsKey(name) && properties[name] == value)
                        {
                            // The kept text is whatever follows ')', including its leading space.
                            // "#if(tone=formal) Be polite." with tone "formal" keeps " Be
                            // polite.".
                            var keptText = directive.Substring(closeIndex + 1);
                            procLines.Add(keptText);
                        }
                    }
                    else
                    {
                        var keptText = directive.Substring(closeIndex + 1);
                        if (properties.ContainsKey(name) && !string.IsNullOrEmpty(properties[name]))
                            procLines.Add(keptText);
                    }
                }
                else
                {
                    procLines.Add(line);
                }
            }
            // Lines are rejoined with CRLF, whatever line ends the prompt had.
            string str = String.Join("\r\n", procLines);
            // Runs after the directives, so [key] tokens in kept lines are filled too. A null
            // value, such as a missing userFullName, removes the token.
            foreach (var kvp in properties)
                str = str.Replace($"[{kvp.Key}]", kvp.Value);

            return str;
        }

        public STTData ExtractTextFromAudio(bool improve, string audioFilePath, string languageCode, string language, 
            string model = null,
            string modelApiKey = null,
            string systemPrompt = null,
            string userFullName = null,
            Action<string> notificator = null,
            Dictionary<string, string> applicationHostContextProperties = null)
        {
            var whisper = new WhisperSpeechToText(OPENAI_API_KEY, 600);
            // The temp copy sits next to the source with ".wav" appended, so the source file is
            // never changed. The finally block removes the copy whether extraction succeeds or
            // throws.
            string tempFile = audioFilePath + ".wav";
            try
            {
                var stopWatch = Stopwatch.StartNew();
                SpeechToTextResult sr = new SpeechToTextResult();
                // A leading '@' means the argument is already the text, so Whisper is skipped and
                // no copy is made.
                if (audioFilePath.StartsWith("@"))
                {
                    sr.Text = audioFilePath.Substring(1);
                }
                else
                {
                    File.Copy(audioFilePath, tempFile, true);
                    sr = whisper.ExtractText(tempFile, languageCode);
                }
                stopWatch.Stop();
                // Stored in seconds: 2500 ms gives 2.5.
                double extractionTime = stopWatch.Elapsed.TotalMilliseconds / 1000;
                if (sr.Success)
                {
                    // The notificator gets the raw Whisper text before any improvement, with null
                    // passed as "".
                    if (notificator != null)
                        notificator(sr.Text ?? "");
                    if (improve)
                    {
                        stopWatch = Stopwatch.StartNew();
                        // Improvement is timed on its own. Both timings are set even when
                        // ImproveText returns an unsucceeded result.
                        STTData res = ImproveText(sr.Text, language, userFullName, model, modelApiKey, systemPrompt, applicationHostContextProperties);
                        stopWatch.Stop();
                        res.ImprovementTimeInSeconds = stopWatch.Elapsed.TotalMilliseconds / 1000;
                        res.ExtractionTimeInSeconds = extractionTime;
                        return res;
                    }
                    else
                        return new STTData { Succeeded = true, ExtractedText = sr.Text, ImprovedText = sr.Text, TimeStamp = DateTime.UtcNow, ExtractionTimeInSeconds = extractionTime };
                }
                // A failed extraction returns null, unlike a failed improvement, which returns an
                // STTData.
                return null;
            }
            finally
            {
                if (File.Exists(tempFile))
                    File.Delete(tempFile);
            }
        }

    }


}
