/*
 * Shows key/value choices and a selected position from the window's ChoiceSecond info, and sends a
 * picked entry to the agent as an input action. Update replaces Choices only when the new list
 * differs in count or in any key or value at the same index. Update stamps Updated when the
 * choices or the selected position changed. Action(string) prefixes the position with "second "
 * and sends it with the window's action type.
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

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

public class ListBoxForChoiceSecondViewModel : ControlViewModelBase, IListBoxForChoiceViewModel, IActionViewModel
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

    public ListBoxForChoiceSecondViewModel(IAgentModel agent, IListBoxForChoiceSecondControlInfo info, IWindowInfo window)
        : base(info)
    {
        currentAgent = agent;
        Choices = window.InfosForControls.ChoiceSecond.Choices;
        SelectedPosition = window.InfosForControls.ChoiceSecond.SelectedPosition;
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
            // A new list with the same entries in the same order is ignored, and the old instance
            // is kept.
            if (!EqualChoices(Choices, window.InfosForControls.ChoiceSecond.Choices))
            {
                Choices = window.InfosForControls.ChoiceSecond.Choices;
                toRaise = true;
            }
            // Position is compared only when the choices are unchanged, since a choice change
            // already raises.
            if (!toRaise)
            {
                toRaise = SelectedPosition != window.InfosForControls.ChoiceSecond.SelectedPosition;
            }
            // Copied every time, even when nothing is raised.
            SelectedPosition = window.InfosForControls.ChoiceSecond.SelectedPosition;
            if (toRaise)
                Updated = DateTime.Now;
        }
    }

    public void Action(string position)
    {
        // Example: position "3" yields the command "second 3".
        Command = $"second {position}";
        Action();
    }

    public void Action()
    {
        // A new InputInfo is built for each send, with Id holding the current Command.
        IInputInfo info = new InputInfo();
        info.Id = Command;
        info.Type = ActionType;
        currentAgent.SendAction(info);
    }

    public override bool Equals(IControlInfo other) =>
        other is IListBoxForChoiceSecondControlInfo && base.Equals(other);

    private static bool EqualChoices(List<KeyValuePair<string, string>>? choices, List<KeyValuePair<string, string>>? newSource)
    {
        // Lifted comparison of nullable counts: one list null and the other empty gives null
        // against 0, so they are unequal and the result is false.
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
        // Reached only when both lists are null, since the count check rejects a single null, so
        // this returns true.
        return (choices == newSource);
    }
}
