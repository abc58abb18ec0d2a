/*
 * Turns the check part of a window snapshot into view models for the receipt display: order
 * positions, message lines and header texts. Each ManualUpdate rebuilds the position and message
 * lists with the injected factory and replaces them whole. It also refreshes a cached stop-list
 * copy from the window's initial data. Tapping a position raises its Event, which the private
 * Action handler turns into an input sent to the agent. The public Action sends the check's own
 * command instead. Both senders use ActionType, which the constructor sets to CheckPopup.
 */
using FrontLightning.Common.Enums;
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System;
using System.Collections.Generic;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Cash.Components
{
    public class CheckViewModel : ReactiveObject, ICheckViewModel
    {
        private readonly IAgentModel agent;
        private readonly ICheckPositionFactory checkPositionFactory;
        /// <summary>
        /// Holds view models built from the initial data's stop list; it is rebuilt or dropped on
        /// every update that has a check.
        /// </summary>
        private List<ICheckPositionViewModel> chashForStopList;
        public List<ICheckPositionViewModel> ChashForStopList { get => chashForStopList; set => this.RaiseAndSetIfChanged(ref chashForStopList, value); }
        private List<ICheckPositionViewModel> positions = new List<ICheckPositionViewModel>();
        public List<ICheckPositionViewModel> Positions { get => positions; set => this.RaiseAndSetIfChanged(ref positions, value); }
        private List<ICheckPositionViewModel> messages = new List<ICheckPositionViewModel>();
        public List<ICheckPositionViewModel> Messages { get => messages; set => this.RaiseAndSetIfChanged(ref messages, value); }
        private bool isVisible;
        public bool IsVisible { get => isVisible; set => this.RaiseAndSetIfChanged(ref isVisible, value); }

        public string Command { get; set; }
        public InputType ActionType { get; set; }
        public string numberOrder = string.Empty;

        public string NumberOrder { get => numberOrder; set => this.RaiseAndSetIfChanged(ref numberOrder, value); }
        private string additionalInfoLeft = string.Empty;
        public string AdditionalInfoLeft { get => additionalInfoLeft; set => this.RaiseAndSetIfChanged(ref additionalInfoLeft, value); }
        private string additionalInfoRight = string.Empty;
        public string AdditionalInfoRight { get => additionalInfoRight; set => this.RaiseAndSetIfChanged(ref additionalInfoRight, value); }
        public string btnText = string.Empty;
        public string BtnText { get => btnText; set => this.RaiseAndSetIfChanged(ref btnText, value); }
        private const string defaultBackGroundForMessages = "#ffffe0";
        private string backGroundForMessages = defaultBackGroundForMessages;
        public string BackGroundForMessages { get => backGroundForMessages; set => this.RaiseAndSetIfChanged(ref backGroundForMessages, value); }
        private bool scrollDown;
        public bool ScrollDown { get => scrollDown; set => this.RaiseAndSetIfChanged(ref scrollDown, value); }
        private bool selectEnabled = true;
        public bool SelectEnabled { get => selectEnabled; set => this.RaiseAndSetIfChanged(ref selectEnabled, value); }
        
        private bool isStopList;
        public bool IsStopList { get => isStopList; set => this.RaiseAndSetIfChanged(ref isStopList, value); }

        private DateTime updated;
        public DateTime Updated { get => updated; set => this.RaiseAndSetIfChanged(ref updated, value); }

        private int? selectedIndex;
        public int? SelectedIndex { get => selectedIndex; set => this.RaiseAndSetIfChanged(ref selectedIndex, value); }
        
        public CheckViewModel(IAgentModel agent, ICheckPositionFactory checkPositionFactory)
        {
            // Command is the text form of the same enum value, so the public Action sends
            // "CheckPopup" as both id and type unless these are changed.
            ActionType = InputType.CheckPopup;
            Command = InputType.CheckPopup.ToString();
            this.agent = agent;
            this.checkPositionFactory = checkPositionFactory;
        }

        public void ManualUpdate(IWindowInfo window)
        {
            if (window.Check != null)
            { 
                if (window.InitialDataInfo?.StopList != null)
                {
                    var positionsForStopList = new List<ICheckPositionViewModel>();

                    foreach (ICheckPositionInfo pos in window.InitialDataInfo.StopList.Positions)
                    {
                        var position = checkPositionFactory.Create(pos);
                        positionsForStopList.Add(position);
                    }
                    // Assigned through the backing field, so no property-changed notification is
                    // raised for the stop-list cache.
                    chashForStopList = positionsForStopList;
                }
                else if(chashForStopList != null)
                    chashForStopList = null;

                var newPositions = new List<ICheckPositionViewModel>();
                IsVisible = window.Check.IsVisible;
                IsStopList = window.Check.IsStopList;
                if (window.Check.Positions != null)
                {
                    foreach (ICheckPositionInfo pos in window.Check.Positions)
                    {                        
                        var position = checkPositionFactory.Create(pos);
                        // Only order positions are wired to the selection handler; stop-list and
                        // message entries are created without it and so cannot send input.
                        position.Event += new ICheckPositionViewModel.PositionEventHandler(Action);
                        newPositions.Add(position);
                    }
                }
                var newMessages = new List<ICheckPositionViewModel>();
                if (window.Check.Messages != null)
                {
                    // The background is replaced only when messages are present; a null colour in
                    // the check falls back to the default instead of clearing it.
                    BackGroundForMessages = window.Check.BackGroundForMessages ?? defaultBackGroundForMessages;
                    foreach (ICheckPositionInfo msg in window.Check.Messages)
                    {                        
                        var position = checkPositionFactory.Create(msg);                       
                        newMessages.Add(position);
                    }
                }
                // New list instances are assigned rather than the old ones mutated, so the change
                // notification fires and bound views reload.
                Messages = newMessages;
                Positions = newPositions;
                NumberOrder = window.Check.NumberOrder;
                AdditionalInfoLeft = window.Check.AdditionalInfoLeft;
                AdditionalInfoRight = window.Check.AdditionalInfoRight;
                BtnText = window.Check.BtnText;
                SelectedIndex = window.Check.SelectedIndex;
                SelectEnabled = window.Check.SelectEnabled;
                ScrollDown = window.Check.ScrollDown;
            }
            else
            {
                // Without a check, only the two lists are cleared; visibility, texts, selection
                // and the stop-list cache keep their previous values.
                Messages = new List<ICheckPositionViewModel>();
                Positions = new List<ICheckPositionViewModel>();
            }

            Updated = DateTime.Now;
        }

        public void Action()
        {
            IInputInfo t = new InputInfo();
            t.Id = Command;
            t.Type = ActionType;
            agent.SendAction(t);
        }

        /// <summary>
        /// Ignored entirely while SelectEnabled is false. Otherwise the tapped position's command
        /// is sent with the check's ActionType.
        /// </summary>
        private void Action(ICheckPositionViewModel sender)
        {
            if (SelectEnabled)
            {
                IInputInfo t = new InputInfo();
                t.Id = sender.Command;
                t.Type = ActionType;
                // Written to the backing field, so the selection reset sends no change
                // notification to the view before the action goes out.
                selectedIndex = -1;
                agent.SendAction(t);
            }
        }
    }
}
