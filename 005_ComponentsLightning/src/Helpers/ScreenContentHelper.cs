/*
 * Masks the contents of every ImageBase64 element in a text, replacing what lies between each open
 * tag and its close tag with a fixed placeholder while keeping the tags. Null or empty input comes
 * back unchanged. An open tag with no later close tag ends the scan and leaves the rest as it was.
 */
using System;
using System.Text;

namespace ComponentsLightning.Helpers
{
    public static class ScreenContentHelper {

        private const string PropertyName = nameof(Brarovo.Front.Api.TordeNo.Common.Windows.CheckForDriveThru.ImageBase64);
        private const string OpenTag = "<" + PropertyName + ">";
        private const string CloseTag = "</" + PropertyName + ">";
        private const string Replacement = "[PRIVATE IMAGE]";

        public static string TrimCarPhotos(string screenContent)
        {
            if (String.IsNullOrEmpty(screenContent))
            {
                return screenContent;
            }

            var result = new StringBuilder(screenContent);

            var pos = 0;
            while (true)
            {
                var start = screenContent.IndexOf(OpenTag, pos, StringComparison.Ordinal);
                if (start == -1)
                {
                    break;
                }
                var end = screenContent.IndexOf(CloseTag, start + OpenTag.Length, StringComparison.Ordinal);
                if (end == -1)
                {
                    break;
                }

                var tempStart = start + OpenTag.Length;
                var tempLength = end - tempStart;
                // An empty element still gets the placeholder, because removing zero characters is
                // allowed.
                result.Remove(tempStart, tempLength);
                result.Insert(tempStart, Replacement);
                // Re-reading the builder keeps later IndexOf positions in step with the edited
                // text.
                screenContent = result.ToString();
                // Resumes after the placeholder and the close tag. With the open tag at 0,
                // tempStart is 13 and pos becomes 13 + 15 + 14 = 42.
                pos = tempStart + Replacement.Length + CloseTag.Length;

                if (pos >= screenContent.Length)
                {
                    break;
                }
            }

            return result.ToString();
        }
    }
}
