// Stand-in for the cash-register host's screen: shows a plugin's popups as text and reads the cashier's answers
// line by line (the console in examples/FrontHost, a StringReader in tests).
using System.Collections.Generic;
using System.IO;
using Brarovo.Front.Api.Data.View;

namespace Brarovo.Front.Api.UI
{
    public sealed class TextViewManager : IViewManager
    {
        private readonly TextReader input;
        private readonly TextWriter output;

        public TextViewManager(TextReader input, TextWriter output)
        {
            this.input = input;
            this.output = output;
        }

        public void ShowClosePopup(string caption, string text)
        {
            output.WriteLine($"[{caption}] {text}");
        }

        public bool ShowOkCancelPopup(string caption, string text, string okButtonText, string cancelButtonText)
        {
            output.WriteLine($"[{caption}] {text}");
            output.Write($"{okButtonText ?? "OK"} (y) / {cancelButtonText ?? "Cancel"} (n)? ");
            return input.ReadLine()?.Trim().ToLowerInvariant() == "y";
        }

        public InputDialogResult ShowInputDialog(string caption, InputDialogTypes type, int initialValue)
        {
            output.Write($"[{caption}] (initial {initialValue}; empty line cancels): ");
            return long.TryParse(input.ReadLine(), out var number) ? new NumberInputDialogResult(number) : null;
        }

        public int ShowChooserPopup(string caption, List<string> items)
        {
            output.WriteLine($"[{caption}]");
            for (var i = 0; i < items.Count; i++)
                output.WriteLine($"  {i}: {items[i]}");
            output.Write("Number (empty line cancels): ");
            return int.TryParse(input.ReadLine(), out var index) && index >= 0 && index < items.Count ? index : -1;
        }
    }
}
