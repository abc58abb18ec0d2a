/*
 * Produces a report as plain text. It loads the report markup for the first point of sale's cash
 * register and formats it through the printing-device formatter. The formatted markup is then
 * parsed as XML, and the inner text of each element directly under the root element is returned as
 * one line.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using InterComponentServices;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Organization;

namespace CommandProcessorComponent.CommandHandlers
{
    public class ReportMarkupHandler : IPluginCommandHandler
    {
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            var args = serializedCommandWithArguments.Split(' ');
            var reportId = args[1];

            var result = new CommandResult("ReportMarkup");

            var posArray = ctx.ScopedOperationService.GetHostTerminalPointsOfSale();
            var cashRegister = posArray.FirstOrDefault()?.CashRegister;
            
            var markup = ctx.ScopedOperationService.GetReportMarkupById(reportId, cashRegister);

            var formattedMarcup = ctx.ScopedOperationService.FormatDocumentOnPrintingDevice(null, markup);
            
            var rows = new StringBuilder();

            var xmlDoc = new XmlDocument();
            // A null resolver stops the XmlDocument from fetching external resources, such as
            // DTDs, while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(formattedMarcup.Markup.ToString());
            if (xmlDoc.DocumentElement != null)
            {
                foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
                {
                    // Only element children contribute lines; text, comment and other node types
                    // directly under the root are skipped. Nested markup inside an element is
                    // flattened into its text.
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        rows.AppendLine(node.InnerText);
                    }
                    }
                // For example, a root with children <a>x</a><b>y</b> gives "x" and "y", each
                // followed by a line break.
                result.Ok(rows.ToString());
            }
            else
            {
                result.Error("Отчёт не сформирован");
            }
            
            return result;
        }
    }
}
