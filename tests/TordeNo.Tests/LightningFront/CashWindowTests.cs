using System;
using System.Linq;
using Avalonia;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using ComponentsLightning;
using FrontLightning.Common.Enums;
using NLog;
using POS;
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using POS.Views;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(TordeNo.Tests.LightningFront.HeadlessApp))]

namespace TordeNo.Tests.LightningFront
{
    /// <summary>
    /// Entry point named by the assembly attribute. With UseHeadlessDrawing off, Skia really draws,
    /// so text and layout exist for the asserts.
    /// </summary>
    public static class HeadlessApp
    {
        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<App>().UseReactiveUI().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
    }

    public class CashWindowTests
    {
        /// <summary>
        /// Two block buttons and one receipt item: a counted line plus a nameless-price line that
        /// becomes its sub-position.
        /// </summary>
        private static string ScreenXml() => XmlSerializerHelper.Serialize(new TwoWindows
        {
            ActionGuid = Guid.NewGuid(),
            Window = new NormalWindow
            {
                Above = new CashierInfo { Employee = "Иванова", CashNumber = "3" },
                Block = new Block9X10 { Buttons = { new Button { Id = "Чизбургер", FullName = "Чизбургер" }, new Button { Id = "Кола", FullName = "Кола" } } },
                Receipt = new Receipt
                {
                    NumberOrder = "17",
                    Items = new[]
                    {
                        new ReceiptItem { Lines = { new NormalReceiptLine { Count = "2", Name = "Чизбургер", Price = "150.00" }, new NormalReceiptLine { Name = "без лука" } } }
                    }
                },
                Under = new UnderReceipt()
            }
        });

        [AvaloniaFact]
        public void A_screen_fills_the_cash_windows_zones_and_a_press_becomes_the_agents_input()
        {
            var viewModel = App.CreateViewModel(out var agentModel);
            var window = new CashWindow { DataContext = viewModel };
            window.Show(); // OnOpened calls LetsGo

            var screens = new ScreensProvider(ConfigurationHelper.GetScreenSystemFileFullPath(), ConfigurationHelper.GetScreenProductFileFullPath(), LogManager.GetLogger("test"));
            // The same entry the agent uses: set content, Init, then InputAction.
            var viewAction = new ViewActionComponent(agentModel.DataResiver, screens, new PerformanceActionLoggerWrapper()) { ScreenContent = ScreenXml() };
            viewAction.Init();
            viewAction.InputAction();
            // UI updates are posted to the dispatcher. Without running its jobs, the asserts would
            // see the empty window.
            Dispatcher.UIThread.RunJobs();

            var check = ((POS.ViewModels.Cash.Zones.ZoneAViewModel)viewModel.ZoneA).Check;
            var position = Assert.Single(check.Positions);
            Assert.Equal(("2", "Чизбургер", "150.00"), (position.Count, position.Name, position.Price));
            Assert.Equal("без лука", Assert.Single(position.Positions).Name);
            Assert.Equal("17", check.NumberOrder);
            var texts = window.GetVisualDescendants().OfType<Avalonia.Controls.TextBlock>().Select(t => t.Text).ToList();
            Assert.Contains("17", texts);
            Assert.Contains("Кола", texts);
            Assert.Contains("Иванова", texts); // the cashier header

            var zoneC = (POS.ViewModels.Cash.Zones.ZoneCViewModel)viewModel.ZoneC;
            var buttons = zoneC.MainBtnsViewModels.BtnsViewModels.SelectMany(b => b.ControlInfos).OfType<IButtonViewModel>().Where(b => b.IsVisible).ToList();
            Assert.Equal(new[] { "Чизбургер", "Кола" }, buttons.Select(b => b.Command));
            // "Кола" is the second button and lands at row 0, column 1.
            Assert.Equal((0, 1), (buttons[1].Row, buttons[1].Column));

            // A press must end up as the agent's input, carrying the button id.
            buttons[0].Action();
            var input = Assert.IsType<NormalWindowInput>(agentModel.Agent.UserActionsComponent.Input);
            Assert.Equal("Чизбургер", input.blockInput.buttonId);
            window.Close();
        }
    }
}
