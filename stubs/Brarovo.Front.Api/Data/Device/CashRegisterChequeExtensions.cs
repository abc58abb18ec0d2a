// Stand-in for the cash-register host's API: what a plugin adds to a printed cheque.
using System.Collections.Generic;
using System.Xml.Linq;

namespace Brarovo.Front.Api.Data.Device
{
    public class CashRegisterChequeExtensions
    {
        public CashRegisterChequeExtensions(List<XElement> beforeCheque, List<XElement> afterCheque, XElement header, XElement footer)
        {
            BeforeCheque = beforeCheque;
            AfterCheque = afterCheque;
            Header = header;
            Footer = footer;
        }

        public List<XElement> BeforeCheque { get; }

        public List<XElement> AfterCheque { get; }

        public XElement Header { get; }

        public XElement Footer { get; }
    }
}
