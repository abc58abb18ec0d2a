/*
 * Holds zone C's three child view models and lets the zone act as an input action. ManualUpdate
 * refreshes main buttons, cashier header and top buttons in that order. Action packs Command and
 * ActionType into an InputInfo and hands it to the agent supplied at construction. Command and
 * ActionType are plain properties with no notification, so callers set them before calling Action.
 */
using ReactiveUI;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using POS.Models.Interfaces;
using POS.Models;
using FrontLightning.Common.Enums;

namespace POS.ViewModels.Cash.Zones;

public class ZoneCViewModel : ReactiveObject, IZoneCViewModel, IActionViewModel
{
    /// <summary>
    /// Kept read-only and used only by Action to send input.
    /// </summary>
    private readonly IAgentModel currentAgent;
    
    public ZoneCViewModel(IAdditionalTopBtnsViewModel additionalTopBtns, IMainBtnsViewModels mainBtnsViewModels, ICashierHeaderViewModel cashierHeaderViewModel, IAgentModel agentModel)
    {
        this.additionalTopBtns = additionalTopBtns;
        this.mainBtnsViewModels = mainBtnsViewModels;
        this.cashierHeaderViewModel = cashierHeaderViewModel;
        currentAgent = agentModel;
    }
    
    private IAdditionalTopBtnsViewModel? additionalTopBtns;
    public IAdditionalTopBtnsViewModel? AdditionalTopBtns
    {
        get => additionalTopBtns;
        set => this.RaiseAndSetIfChanged(ref additionalTopBtns, value);
    }
    
    private IMainBtnsViewModels? mainBtnsViewModels;
    public IMainBtnsViewModels? MainBtnsViewModels
    {
        get => mainBtnsViewModels;
        set => this.RaiseAndSetIfChanged(ref mainBtnsViewModels, value);
    }
    
    private ICashierHeaderViewModel? cashierHeaderViewModel;
    public ICashierHeaderViewModel? CashierHeaderViewModel
    {
        get => cashierHeaderViewModel;
        set => this.RaiseAndSetIfChanged(ref cashierHeaderViewModel, value);
    }

    public void ManualUpdate(IWindowInfo window)
    {
        MainBtnsViewModels.ManualUpdate(window);
        CashierHeaderViewModel.ManualUpdate(window);
        AdditionalTopBtns.ManualUpdate(window);
    }

    public string Command { get; set; }

    public InputType ActionType { get; set; }
    
    public void Action()
    {
        var inputInfo = new InputInfo();
        // A Command of "Pay" gives the Id "HidBox Pay"; a null Command gives "HidBox " because
        // string concatenation treats null as empty.
        inputInfo.Id = "HidBox " + Command;
        inputInfo.Type = ActionType;
        currentAgent.SendAction(inputInfo);
    }
}
