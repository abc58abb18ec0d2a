/*
 * Shows key/value choices and a selected position from the window's Choice info, and sends a
 * picked entry to the agent as an input action. Update replaces Choices only when the new list
 * differs in count or in any key or value at the same index. Update stamps Updated when the
 * choices or the selected position changed. Action(string) sends the position text unchanged as
 * the command.
 */
using FrontLightning.Common.Enums;
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

public class ListBoxForChoiceViewModel : ControlViewModelBase, IListBoxForChoiceViewModel, IActionViewModel
{
    private readonly IAgentModel currentAgent;

    public List<KeyValuePair<string, string>> Choices { get; set; } = new();

    /// <summary>
    /// Choices and SelectedPosition raise no notification; Updated is the only changing signal.
    /// </summary>
    public int SelectedPosition { get; set; }

    public string Command { get; set; }

    public InputType ActionType { get; set; }

    private DateTime updated;

    public DateTime Updated { get => updated; set => this.RaiseAndSetIfChanged(ref updated, value); }

    public ListBoxForChoiceViewModel(IAgentModel agent, IListBoxForChoiceControlInfo info, IWindowInfo window)
        : base(info)
    {
        currentAgent = agent;
        Choices = window.InfosForControls.Choice.Choices;
        SelectedPosition = window.InfosForControls.Choice.SelectedPosition;
        Command = string.Empty;
        // Read only here; Update never refreshes ActionType.
        ActionType = window.ActionType;
    }

    public override void Update(IControlInfo info, IWindowInfo? window)
    {
        base.Update(info, window);
        if (window != null)
        {
            bool toRaise = false;
            // A new list with identical entries in the same order is ignored, and the old instance
            // is kept.
            if (!EqualChoices(Choices, window.InfosForControls.Choice.Choices))
            {
                Choices = window.InfosForControls.Choice.Choices;
                toRaise = true;
            }
            if (!toRaise)
            {
                // Checked only when choices are unchanged, since a choice change already raises.
                toRaise = SelectedPosition != window.InfosForControls.Choice.SelectedPosition;
            }
            // Copied every time, even when nothing is raised.
            SelectedPosition = window.InfosForControls.Choice.SelectedPosition;
            if (toRaise)
                Updated = DateTime.Now;
        }
    }

    public void Action(string position)
    {
        // The position text becomes the command with no prefix; "3" is sent as "3".
        Command = position;
        Action();
    }

    public void Action()
    {
        // A new InputInfo is built for each send, carrying the command and the stored action type.
        IInputInfo info = new InputInfo();
        info.Id = Command;
        info.Type = ActionType;
        currentAgent.SendAction(info);
    }

    public override bool Equals(IControlInfo other) =>
        other is IListBoxForChoiceControlInfo && base.Equals(other);

    private bool EqualChoices(List<KeyValuePair<string, string>>? choices, List<KeyValuePair<string, string>>? newSource)
    {
        // Nullable counts: a null list against an empty one compares null with 0, so the lists
        // count as different.
        if (choices?.Count != newSource?.Count)
            return false;
        if (choices != null && newSource != null)
        {
            for (int i = 0; i < choices.Count; i++)
            {
                if (choices[i].Key != newSource[i].Key)
                    return false;
                if (choices[i].Value != newSource[i].Value)
                    return false;
            }
            return true;
        }
        // Reached only when both lists are null, returning true.
        return (choices == newSource);
    }
}
