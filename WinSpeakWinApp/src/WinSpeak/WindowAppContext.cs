/*
 * Captures the title and process name of the foreground window and derives hints about the target
 * application from them. Update computes a shortened title, a descriptive "Application Type"
 * property, and flags for whether carriage return and line feed are supported. Values stay
 * unchanged until Update is called again.
 */
using System.Collections.Generic;
using DynamicSugar;

namespace WinSpeak
{
    internal class WindowAppContext
    {
        public string AppTitle { get; set; }
        public string ProcessName { get; set; }

        public bool SupportCR { get; internal set; }
        public bool SupportLF { get; internal set; }

        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Flags are reset to true and Properties cleared first, so nothing carries over from the
        /// previous window.
        /// </summary>
        public void Update()
        {
            SupportCR = true;
            SupportLF = true;
            this.Properties.Clear();

            AppTitle = WinSpeakWinApp.WinUtils.GetActiveWindowTitle();
            ProcessName = WinSpeakWinApp.WinUtils.GetActiveProcessName();

            // Replace and Contains are case-sensitive. Example: process "Code", title "a.cs -
            // Visual Studio Code" gives "a.cs - Visual Studio" after trimming, and the check below
            // then picks vsCode.
            if (AppTitle.Contains(ProcessName))
                AppTitle = AppTitle.Replace(ProcessName, "").Trim(new char[] { ' ', '-', '_' });

            // Each check uses Add with the same key, and Dictionary.Add throws if a window matches
            // two of them.
            if (AppTitle.ToLowerInvariant().Contains("- word") || ProcessName.ToLowerInvariant() == "winword")
                this.Properties.Add("Application Type", "Microsoft Word");

            if (AppTitle.ToLowerInvariant().Contains("- gmail"))
            {
                this.Properties.Add("Application Type", "Gmail, Google web email client");
                // Gmail windows are marked as accepting neither carriage returns nor line feeds.
                this.SupportCR = false;
                this.SupportLF = false;
            }

            if (AppTitle.ToLowerInvariant().Contains("visual studio"))
            {
                if (ProcessName.ToLowerInvariant().Contains("code"))
                {
                    this.Properties.Add("Application Type", "vsCode, VS Code (short for Visual Studio Code) is source code editor used by developers on Windows.");
                }
                else
                {
                    this.Properties.Add("Application Type", "Visual Studio , Visual Studio is an Integrated Development Environment (IDE) created by Microsoft. It’s a single application that gives developers everything they need to write, build, debug, test, and deploy software.");
                }
            }
        }

        public override string ToString()
        {
            return $"process: {this.ProcessName}, title: {this.AppTitle}, Properties: {this.Properties.Format("{0}:{1}", ", ", "{ ", " }")}";
        }
    }
}
