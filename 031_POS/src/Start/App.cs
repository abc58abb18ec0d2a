using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Themes.Fluent;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using CompiledAvaloniaXaml;
using FrontLightning.Common.Cache;
using FrontLightning.Common.Communication;
using FrontLightning.Common.Configs;
using FrontLightning.Common.Logging;
using NLog;
using POS.Models;
using POS.Models.Factories;
using POS.ViewModels.Cash;
using POS.ViewModels.Cash.Components;
using POS.ViewModels.Cash.Factories;
using POS.ViewModels.Cash.Popups;
using POS.ViewModels.Cash.SystemInfo;
using POS.ViewModels.Cash.Zones;
using POS.ViewModels.Kitchen.Factories;
using POS.Views;
using Splat;

namespace POS;

/// <summary>
/// Создаёт агента, модель агента, фабрики и модели зон, окно кассира со стилями кассы.
/// </summary>
public class App : Application
{
    public override void Initialize()
    {
        // The Fluent theme goes in first, so the cashier styles added after it take precedence.
        Styles.Add(new FluentTheme());
        XamlStyleBuilders.PopulateCashierStyle(null, Styles);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // Only the classic desktop lifetime gets a main window. Under any other lifetime no window
        // is created.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            desktop.MainWindow = CreateCashWindow(desktop.Args);
        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// Настройки и экраны читаются из Par (ConfigurationHelper); модель окна — CashWindowViewModel.
    /// </summary>
    public static CashWindow CreateCashWindow(string[] args)
    {
        // The view model first: it reads the settings the window's constructor uses (CalvaraSettings).
        var viewModel = CreateViewModel(out _);
        return new CashWindow { arguments = args, DataContext = viewModel };
    }

    /// <summary>
    /// The agent model is handed back through the out parameter for callers that need it.
    /// CreateCashWindow discards it.
    /// </summary>
    public static CashWindowViewModel CreateViewModel(out PosAgentModel agentModel)
    {
        var logger = LogManager.GetLogger("LightningFront");
        var settings = new Settings(new CalvaraConfigurationProvider(ConfigurationHelper.GetSettingsFileFullPath(), logger));
        // This static setting must be set before any window is constructed.
        CalvaraSettings.Settings = new FrontSettings(settings);
        var screens = new ScreensProvider(ConfigurationHelper.GetScreenSystemFileFullPath(), ConfigurationHelper.GetScreenProductFileFullPath(), logger);
        // The image storage is registered in Splat as one shared instance for the whole process.
        Locator.CurrentMutable.RegisterConstant<IImagesStorage>(new ImagesStorage());

        // The agent and the agent model share the same settings object read above.
        var agent = new Agent(settings, screens);
        agentModel = new PosAgentModel(agent, new FolderConfig(), new ControlInfoFactory(), new SystemInfoService(), new Log(),
            settings, new PerformanceActionLoggerWrapper());

        var imageFactory = new ButtonImageFactory();
        // This single button content factory is passed to most of the other factories and view
        // models, so they all build buttons the same way.
        var buttonContent = new ButtonContentFactory(agentModel, imageFactory);
        var buttonTop = new ButtonTopFactory(agentModel);
        // One order history position factory is shared by ControlFactory, HistoryOrdersFactory and
        // HistoryOrdersViewModel.
        var positions = new OrderHistoryPositionFactory();
        // One check position factory is shared by ControlFactory, CheckViewModel and
        // CheckForOrderFactory.
        var checkPositions = new CheckPositionFactory();
        var controls = new ControlFactory(agentModel, buttonContent, buttonTop, new IngredientFactory(buttonContent, buttonTop),
            new KeyboardButtonsFactory(buttonContent), positions, new HistoryOrdersFactory(buttonContent, positions),
            new MobileOrderFactory(agentModel), checkPositions, buttonContent,
            new ImageFromByteArrayContentFactory(agentModel, imageFactory), new ExpiredKitchenOrderFactory());
        var mainBtns = new MainBtnsFactory(controls);

        var cashStyle = new CashStyleViewModel();
        // Create is called once for the top buttons and again for the side buttons in zone B.
        var topBtns = new AdditionalTopBtnsViewModel(mainBtns.Create());
        var zoneA = new ZoneAViewModel(new CheckViewModel(agentModel, checkPositions));
        var zoneB = new ZoneBViewModel(new AdditionalBtnsViewModel(mainBtns.Create()), new HistoryOrdersViewModel(buttonContent, positions),
            new POS.ViewModels.Cash.Components.Simple.ForGrid.ImageBase64ViewModel());
        // Zone C and the cashier header receive the same top buttons view model.
        var zoneC = new ZoneCViewModel(topBtns, new MainBtnsViewModels(mainBtns), new CashierHeaderViewModel(agentModel, topBtns), agentModel);
        var popup = new PopupWindowViewModel(mainBtns, new PopupFactory(mainBtns));
        var driveThru = new DriveThruViewModel(cashStyle, buttonContent, new CheckForOrderFactory(agentModel, checkPositions));
        return new CashWindowViewModel(agentModel, popup, cashStyle, zoneC, zoneB, zoneA, driveThru);
    }
}
