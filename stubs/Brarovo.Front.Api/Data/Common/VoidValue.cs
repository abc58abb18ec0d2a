// Stand-in for the cash-register host's API: the payload of a notification that carries nothing.
namespace Brarovo.Front.Api.Data.Common
{
    public sealed class VoidValue
    {
        public static readonly VoidValue Value = new VoidValue();

        private VoidValue()
        {
        }
    }
}
