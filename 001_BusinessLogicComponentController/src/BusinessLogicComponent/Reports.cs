/*
 * Writes report text to a timestamped file in the configured reports folder.
 */
namespace BusinessLogicComponent
{
    using System;
    using System.IO;
    using System.Text;
    using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

    public class Reports
    {
        private readonly Settings settings;

        public Reports(Settings settings)
        {
            this.settings = settings;
        }

        public bool SaveToFile(string name, string text)
        {
            // When the folder does not exist, nothing is written and false is returned.
            if (Directory.Exists(this.settings.Common.ReportsPath))
            {
                var currentTime = DateTime.Now;
                // The first 16 characters of the round-trip format give the date, hour and minute,
                // with colons changed to hyphens. A second report with the same name in the same
                // minute overwrites the first.
                string fileNameDate = $"{currentTime:o}".Substring(0, 16).Replace(":", "-");
                using (var sw = new StreamWriter(this.settings.Common.ReportsPath + Path.DirectorySeparatorChar + name + fileNameDate + ".txt", false, Encoding.Default))
                {
                    sw.WriteLine(text);
                }

                return true;
            }

            return false;
        }
    }
}
