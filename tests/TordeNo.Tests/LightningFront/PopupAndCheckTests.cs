using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using ComponentsLightning;
using WindowState = Entities.Enums.WindowState;
using WindowButton = Brarovo.Front.Api.TordeNo.Common.Windows.Button;
using NLog;
using POS;
using POS.Models;
using POS.ViewModels.Cash;
using POS.ViewModels.Cash.Popups;
using POS.ViewModels.Interfaces;
using POS.Views;
using POS.Views.Controls.Cash.CommonControls.Simple;
using TordeNo.Tests.View;
using Xunit;

namespace TordeNo.Tests.LightningFront
{
    /// <summary>
    /// The UI fed, through the agent's own screen entry, screens that the plugin's view (036) makes.
    /// </summary>
    [Collection(nameof(ViewComponentTests))]
    public class PopupAndCheckTests
    {
        /// <summary>
        /// Applies the first screen, then each later one in order. Dispatcher jobs run after every
        /// screen so it is fully applied before the next.
        /// </summary>
        private static CashWindow Show(string screenXml, out CashWindowViewModel viewModel, out PosAgentModel agentModel, params string[] laterScreenXmls)
        {
            viewModel = App.CreateViewModel(out agentModel);
            var window = new CashWindow { DataContext = viewModel };
            window.Show();
            var screens = new ScreensProvider(ConfigurationHelper.GetScreenSystemFileFullPath(), ConfigurationHelper.GetScreenProductFileFullPath(), LogManager.GetLogger("test"));
            foreach (var xml in laterScreenXmls.Prepend(screenXml))
            {
                var viewAction = new ViewActionComponent(agentModel.DataResiver, screens, new PerformanceActionLoggerWrapper()) { ScreenContent = xml };
                viewAction.Init();
                viewAction.InputAction();
                Dispatcher.UIThread.RunJobs();
            }
            return window;
        }

        [AvaloniaFact]
        public void The_badge_pad_of_the_view_shows_its_prompt_and_input_and_a_digit_reaches_the_input_sender()
        {
            // The pad grid must hold every button: rows times columns is at least the button
            // count.
            var rig = new ViewRig().Show(ViewRig.Screen(WindowState.GetCashierNumber, set: d => d.CashierBadgeId = "12")).Run();
            var pad = Assert.IsType<PinWindow>(rig.Last.Modal);
            Assert.True(pad.Rows * pad.Columns >= pad.Buttons.Count);

            // Only the last frame is shown. The pad appears as the window's single owned window.
            var window = Show(rig.Frames[^1], out var viewModel, out var agentModel);
            var texts = window.OwnedWindows.Single().GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text).ToList();
            Assert.Contains("Введите номер значка работника.", texts);
            Assert.Contains("12", texts);

            // The digit button is looked up only among the modal's buttons.
            var one = ((PopupWindowViewModel)viewModel.Modal).BtnsViewModels.SelectMany(b => b.ControlInfos).OfType<IButtonViewModel>().Single(b => b.Command == "ПинОдин");
            one.Action();
            Assert.Equal("ПинОдин", Assert.IsType<PinWindowInput>(agentModel.Agent.UserActionsComponent.Input).buttonId);

            // Closing the window is itself reported as GraphicClosing input.
            window.Close();
            Assert.IsType<GraphicClosing>(agentModel.Agent.UserActionsComponent.Input);
        }

        [AvaloniaFact]
        public void A_shorter_page_of_mobile_orders_shows_only_its_orders_and_a_longer_one_all_of_its()
        {
            // Order numbers come from the list index, so every page numbers from 0.
            string Page(params string[] titles) => XmlSerializerHelper.Serialize(new TwoWindows
            {
                ActionGuid = Guid.NewGuid(),
                Window = new NormalWindow { Above = new CashierInfo(), Block = new Block9X10(), Under = new UnderReceipt() },
                Modal = new MobileOrdersWindow
                {
                    Columns = 2,
                    Buttons = { new WindowButton { Id = "Заказы", SpecificType = "MobileOrders" }, new WindowButton { Id = "НазадМобЗаказ" } },
                    Orders = titles.Select((t, i) => new MobileOrdes { Number = i.ToString(), Title = t }).ToArray()
                }
            });

            // Six tiles, then two, then three. Tiles left over from a longer page must be hidden,
            // and the final page must show all three of its own.
            var window = Show(Page("M1", "M2", "M3", "M4", "M5", "M6"), out _, out _, Page("M7", "M8"), Page("M1", "M2", "M3"));
            var tiles = window.OwnedWindows.Single().GetVisualDescendants().OfType<MobileOrderControl>().Where(t => t.IsEffectivelyVisible);
            Assert.Equal(new[] { "M1", "M2", "M3" }, tiles.Select(t => t.FindControl<Label>("lbTitle").Content));
            window.Close();
        }

        [AvaloniaFact]
        public void A_black_receipt_line_is_drawn_in_the_checks_ordinary_colour()
        {
            var window = Show(XmlSerializerHelper.Serialize(new TwoWindows
            {
                ActionGuid = Guid.NewGuid(),
                Window = new NormalWindow
                {
                    Above = new CashierInfo(),
                    Block = new Block9X10(),
                    Receipt = new Receipt { NumberOrder = "17", Items = new[] { new ReceiptItem { Lines = { new NormalReceiptLine { Count = "1", Name = "КОЛА СР", Price = "90.00", Color = "Black" } } } } },
                    Under = new UnderReceipt()
                }
            }), out _, out _);

            var texts = window.GetVisualDescendants().OfType<TextBlock>().ToList();
            var line = (ISolidColorBrush)texts.Single(t => t.Text == "КОЛА СР").Foreground;
            // Black is not drawn as given. It must not be transparent and must match the order
            // number's colour.
            Assert.NotEqual(Colors.Transparent, line.Color);
            Assert.Equal(((ISolidColorBrush)texts.Single(t => t.Text == "17").Foreground).Color, line.Color);
            window.Close();
        }
    }
}
