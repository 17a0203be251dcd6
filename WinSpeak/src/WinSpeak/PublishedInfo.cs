/*
 * Holds one item to publish: its kind, text, title, URL, password and the HTML, password-page and
 * MP3 file names. It can also write the text to a local temp file.
 */
using System;

namespace WinSpeak
{
    public enum PublishType
    {
        Text,
        Audio
    }

    public class PublishedInfo
    {
        public PublishType Type { get; set; } = PublishType.Text;
        public string Text { get; set; }
        public string Title { get; set; }

        public string Url { get; set; }

        public string HtmlFileName { get; set; }
        public string HtmlPasswordFileName { get; set; }
        public string Mp3FileName { get; set; }
        /// <summary>
        /// The password that the password page asks for, in password mode.
        /// </summary>
        public string Password { get; set; }


        /// <summary>
        /// Writes Text to the system temp folder under HtmlFileName, replacing any file of that
        /// name, and returns the full path. HtmlFileName must be set before calling.
        /// </summary>
        public string CreateLocalFile()
        {
            string fileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), HtmlFileName);
            System.IO.File.WriteAllText(fileName, Text);
            return fileName;    
        }
    }
}
