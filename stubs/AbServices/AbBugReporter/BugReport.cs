// Stand-in for the maker's bug reporter library (AbBugReporter), which no registry serves.
using System;
using System.Collections.Generic;
using System.Text;

namespace AbBugReporter
{
    /// <summary>
    /// What a bug report tells: the application, the exception, the recent log lines and the user.
    /// </summary>
    public class BugReport
    {
        public DateTime Time { get; set; }
        public string AppName { get; set; }
        public double AppVersion { get; set; }
        public string Exception { get; set; }
        public List<string> LogItems { get; set; }
        public string UserEmail { get; set; }
        public string UserId { get; set; }
        public string LanguageName { get; set; }
        public string OperatingSystem { get; set; }

        /// <summary>
        /// The report as text, as shown to the user.
        /// </summary>
        public override string ToString()
        {
            var text = new StringBuilder();
            text.AppendLine("Application: " + AppName + " " + AppVersion);
            text.AppendLine("Time: " + Time.ToString("u"));
            text.AppendLine("OS: " + OperatingSystem);
            text.AppendLine("Language: " + LanguageName);
            text.AppendLine("User: " + UserId + " " + UserEmail);
            text.AppendLine();
            text.AppendLine(Exception);
            text.AppendLine();
            foreach (var item in LogItems ?? new List<string>())
            {
                text.AppendLine(item);
            }
            return text.ToString();
        }
    }
}
