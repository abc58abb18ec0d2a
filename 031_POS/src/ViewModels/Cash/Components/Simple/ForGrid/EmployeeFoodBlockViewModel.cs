/*
 * Shows an employee's food details (tab number, Pbo, surname, name, description) and a list of
 * order positions, all copied from the window info. The constructor and each Update that has a
 * window go through UpdateFromWindow. UpdateFromWindow reads the window's EmployeeFoodInfo and
 * hands the current Positions list to the position factory, which returns the list to show. Each
 * setter raises change notification only when the value differs.
 */
using POS.Models;
using POS.Models.ControlInfos;
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;
using System.Collections.Generic;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

public class EmployeeFoodBlockViewModel : ControlViewModelBase, IEmployeeFoodBlockViewModel
{
    private string tabNumber;
    private string pbo;
    private string name;
    private string sname;
    private string description;
    /// <summary>
    /// Kept for every refresh; each call receives the existing Positions list, so earlier position
    /// view models are available to the factory.
    /// </summary>
    private readonly IOrderHistoryPositionFactory positionsFactory;

    /// <summary>
    /// Номер таба
    /// </summary>
    public string TabNumber { get => tabNumber; set => this.RaiseAndSetIfChanged(ref tabNumber, value); }

    public string Pbo { get => pbo; set => this.RaiseAndSetIfChanged(ref pbo, value); }

    public string SurName { get => sname; set => this.RaiseAndSetIfChanged(ref sname, value); }

    public string Name { get => name; set => this.RaiseAndSetIfChanged(ref name, value); }

    public string Description { get => description; set => this.RaiseAndSetIfChanged(ref description, value); }

    public List<IOrderHistoryPositionViewModel> Positions { get => positions; set => this.RaiseAndSetIfChanged(ref positions, value); }

    /// <summary>
    /// Starts as an empty list, so the first FillPositions call gets a list rather than null.
    /// </summary>
    private List<IOrderHistoryPositionViewModel> positions = new List<IOrderHistoryPositionViewModel>();

    public EmployeeFoodBlockViewModel(IEmployeeFoodBlockControlInfo info, IWindowInfo window, IOrderHistoryPositionFactory positionsFactory)
        : base(info)
    {
        this.positionsFactory = positionsFactory;
        UpdateFromWindow(window);
    }

    /// <summary>
    /// A null window refreshes only the base state; the employee fields and positions keep their
    /// last values.
    /// </summary>
    public override void Update(IControlInfo info, IWindowInfo? window)
    {
        base.Update(info, window);
        if (window != null)
            UpdateFromWindow(window);
    }

    private void UpdateFromWindow(IWindowInfo window)
    {
        // With no employee info in the window, a blank record of empty strings is used, so every
        // text field is reset to "" instead of keeping the previous employee.
        var employeeInfo = window.EmployeeFoodInfo ?? new EmployeeFoodInfo("", "", "", "", "", new());

        TabNumber = employeeInfo.TabNumber;
        Pbo = employeeInfo.Pbo;
        SurName = employeeInfo.SurName;
        Name = employeeInfo.Name;
        Description = employeeInfo.Description;

        //Fill positions
        Positions = positionsFactory.FillPositions(window, Positions);
    }

    /// <summary>
    /// Matches only employee food block control infos, then defers to the base comparison.
    /// </summary>
    public override bool Equals(IControlInfo other) =>
        other is IEmployeeFoodBlockControlInfo && base.Equals(other);

}
