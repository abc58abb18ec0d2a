/*
 * Handles terminal bump commands. It strips the "BumpTerminal " text from the raw command and
 * takes the first space-separated token as the action name. It then calls the matching
 * BumpTerminalService method and turns the boolean outcome, or the returned data, into a
 * CommandResult. Any exception thrown during dispatch is logged and becomes an error result
 * carrying the command and action name. Parsing in CreateCommand happens before the try block, so
 * a failure there reaches the caller instead.
 */
using System;
using CommandProcessorComponent.Services;
using CommandProcessorComponent.Interfaces;
using InterComponentContracts.Commands;
using InterComponentContracts.Dto;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Helpers;

namespace CommandProcessorComponent.CommandHandlers
{
    public class BumpTerminalCommandHandler : IPluginCommandHandler
    {
        /// <summary>
        /// Every action is delegated to this service; the handler itself holds no terminal state
        /// between calls.
        /// </summary>
        private readonly BumpTerminalService bts;
        private readonly ILogger logger;

        public BumpTerminalCommandHandler(BumpTerminalService bumpTerminalService, ILogger logger)
        {
            bts = bumpTerminalService ?? throw new ArgumentNullException(nameof(bumpTerminalService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }
        
        /// <summary>
        /// The result's CommandName starts as "BumpTerminal" and gains the action token once it is
        /// known, so most error texts identify which action failed.
        /// </summary>
        public CommandResult Handle(CommandExecutionContext ctx, string serializedCommandWithArguments)
        {
            // This call sits outside the try block, so an exception here, such as a null command
            // string failing in Replace, propagates instead of becoming an error result.
            var command = CreateCommand(serializedCommandWithArguments);
            var commandResult = new CommandResult(nameof(BumpTerminal));

            try
            {
                // After the prefix is stripped, an empty or whitespace command yields the error
                // "BumpTerminal Error" before any service call.
                if (string.IsNullOrWhiteSpace(command.Command))
                {
                    commandResult.Error(commandResult.CommandName + " Error");
                    return commandResult;
                }

                // Only the first token selects the branch; for "МенюСбрУстТерм Grill 1" the action
                // is "МенюСбрУстТерм" and the rest is argument text.
                var actionName = command.Command.Split(' ')[0];

                commandResult.CommandName += " " + actionName;

                var success = false;

                // Only the load-status branch sets data; a non-null value makes the success path
                // pass it to Ok as the payload.
                string data = null;

                switch (actionName)
                {
                    case "МенюСбрСбросТерм":
                        bts.ResetTerminal();
                        success = true;
                        break;
                    
                    case "МенюСбрВыбрТерм":
                        // The terminal list is serialized to XML and handed to Ok directly, not
                        // through data, so the shared success path later also calls Ok() with no
                        // argument.
                        commandResult.Ok(XmlSerializerHelper.Serialize(bts.FindAvailableTerminals()));
                        success = true;
                        break;

                    case "МенюСбрУстТерм":
                        // The action token and its trailing space are removed, and the rest is the
                        // terminal name, spaces included: "МенюСбрУстТерм Grill 1" passes "Grill
                        // 1".
                        success = bts.SetActiveTerminalByName(command.Command.Replace("МенюСбрУстТерм" + " ", ""));
                        break;

                    case "МенюСбрВозвратПерв":
                        success = bts.ReturnFirst();
                        break;

                    case "МенюСбрСброс":
                        success = bts.BumpCurrent();
                        break;

                    case "МенюСбрСбросВсе":
                        success = bts.BumpAll();
                        break;

                    case "МенюСбрЯч1":
                        // Each of the eight cell actions maps to its own case and passes a fixed
                        // cell number from 1 to 8.
                        success = bts.BumpCell(1);
                        break;

                    case "МенюСбрЯч2":
                        success = bts.BumpCell(2);
                        break;

                    case "МенюСбрЯч3":
                        success = bts.BumpCell(3);
                        break;

                    case "МенюСбрЯч4":
                        success = bts.BumpCell(4);
                        break;

                    case "МенюСбрЯч5":
                        success = bts.BumpCell(5);
                        break;

                    case "МенюСбрЯч6":
                        success = bts.BumpCell(6);
                        break;

                    case "МенюСбрЯч7":
                        success = bts.BumpCell(7);
                        break;

                    case "МенюСбрЯч8":
                        success = bts.BumpCell(8);
                        break;

                    case "МенюСбрВклТерм":
                        success = bts.TurnOn();
                        break;

                    case "МенюСбрВыклТерм":
                        success = bts.TurnOff();
                        break;

                    case "МенюСбрВклТач":
                        success = bts.TouchOn();
                        break;

                    case "МенюСбрВыклТач":
                        success = bts.TouchOff();
                        break;

                    case "МенюСбрПред":
                        success = bts.PreviousCell();
                        break;

                    case "МенюСбрСлед":
                        success = bts.NextCell();
                        break;

                    case "МенюСбрМасшт":
                        success = bts.ScaleZoom();
                        break;

                    case "МенюСбрПарк":
                        success = bts.ParkOrder();
                        break;

                    case "МенюСбрРот":
                        success = bts.RotationParked();
                        break;

                    case "МенюСбрСбросПар":
                        success = bts.BumpParked();
                        break;

                    case "МенюСбрВызв":
                        success = bts.CallLastOrder();
                        break;

                    case "МенюСбрПерекл":
                        success = bts.SwitchMenu();
                        break;

                    case "МенюСбрОбмен":
                        success = bts.Exchange();
                        break;

                    case "МенюСбрВыклУвел":
                        success = bts.IncreasePlan();
                        break;

                    case "МенюСбрВыклУмен":
                        success = bts.DecreasePlan();
                        break;

                    case "МенюСбрСтатусЗагрузки":
                        // A null status string is treated as failure; any non-null string,
                        // including an empty one, counts as success and is returned as the
                        // payload.
                        data = bts.GetLoadStatus();
                        success = data != null;
                        break;

                    default:
                        {
                            // An unrecognized action returns at once with "<CommandName> unknown
                            // action" and skips the shared success and failure mapping below.
                            logger.Error("Bump handler - unknown action");
                            commandResult.Error(commandResult.CommandName + " unknown action");
                            return commandResult;
                        }
                }

                // Every matched case ends here: success produces Ok, with the data payload when
                // the load-status case set one.
                if (success)
                {
                    if (data != null)
                    {
                        commandResult.Ok(data);
                    }
                    else
                    {
                        commandResult.Ok();
                    }
                }
                else
                {
                    // A service method that returns false gives the bare text "Error", without the
                    // command name used by the other error paths.
                    commandResult.Error("Error");
                }

                return commandResult;
            }
            catch (Exception e)
            {
                // Exceptions from the service are logged with their details, but the caller sees
                // only the generic "<CommandName> Error" text.
                logger.Error(e);
                commandResult.Error(commandResult.CommandName + " Error");
            }

            return commandResult;
        }

        /// <summary>
        /// Replace removes every occurrence of "BumpTerminal " in the string, not only the leading
        /// one; "BumpTerminal МенюСбрСброс" becomes "МенюСбрСброс".
        /// </summary>
        private BumpTerminal CreateCommand(string command)
        {
            return new BumpTerminal(command.Replace(nameof(BumpTerminal) + " ", ""));
        }
    }
}
