/*
 * Writes a formatted marking code into the Ffd12 block of each cheque sale that has a non-blank
 * GTIN and an amount. Other sales, and sales without an Ffd12 block, are left as they were.
 */
using System;
using System.Linq;
using NLog;
using Brarovo.Front.Api.Data.Device.Tasks;

namespace InterComponentServices
{
    public class GtinHandler
    {
        private readonly ILogger logger;

        public GtinHandler(ILogger logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public void FillGtinData(ChequeTask chequeTask)
        {
            // The filter is lazy and only runs in the foreach. A sale with a GTIN but a null
            // Amount is skipped.
            var sales = chequeTask.Sales.Where(chequeSale =>
                !string.IsNullOrWhiteSpace(chequeSale.GtinCode) &&
                chequeSale.Amount.HasValue);

            foreach (var sale in sales)
            {
                if (sale.Amount.HasValue && sale.Ffd12 != null)
                {
                    // Format throws on a negative amount, which stops the loop. Sales handled
                    // before that point keep their new codes.
                    var markingCode = GtinMarkingCodeFormatter.Format(sale.GtinCode, sale.Amount.Value);
                    sale.Ffd12.MarkingCode = markingCode;

                    logger.Trace(
                        "GTIN data: {@GtinData} was added in the MarkingCode. Product name: {@ProductSaleName}, code: {@ProductSaleCode}",
                        sale.Ffd12.MarkingCode, sale.Name, sale.Code);
                }
            }
        }
    }
}
