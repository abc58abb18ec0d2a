// Stand-in for the cash-register host's API: a printable document (markup).
using System.Xml.Linq;

namespace Brarovo.Front.Api.Data.Print
{
    public sealed class Document
    {
        public Document(XElement markup)
        {
            Markup = markup;
        }

        public XElement Markup { get; }
    }
}
