// Stand-in for the cash-register host's API: what an input dialog asks for and what it returns.
namespace Brarovo.Front.Api.Data.View
{
    public enum InputDialogTypes
    {
        NumKeyboard
    }

    public abstract class InputDialogResult
    {
    }

    public sealed class NumberInputDialogResult : InputDialogResult
    {
        public NumberInputDialogResult(long number)
        {
            Number = number;
        }

        public long Number { get; }
    }
}
