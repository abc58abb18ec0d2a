using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using Entities.Enums;
using InterComponentContracts.Datas;
using InterComponentContracts.Dto;
using InterComponentContracts.Models;
using Xunit;

namespace TordeNo.Tests.View
{
    /// <summary>
    /// Every screen the controller (001) opens by name and window state is drawn by the view (036)
    /// from the shipped Par files.
    /// </summary>
    [Collection(nameof(ViewComponentTests))]
    public class ScreensDrawnTests
    {
        /// <summary>The states the view draws as a whole window; every other state is drawn as a popup.</summary>
        private static readonly Dictionary<WindowState, string> WindowKinds = new Dictionary<WindowState, string>
        {
            [WindowState.Products] = "screen", [WindowState.Description] = "screen", [WindowState.Function] = "function",
            [WindowState.Tender] = "tender", [WindowState.Keyboard] = "screen", [WindowState.DeliveryOrderNumber] = "screen",
            [WindowState.QRCode] = "screen", [WindowState.GrillMenu] = "screen", [WindowState.DriveThru] = null,
        };

        /// <summary>States the view shows as a wait over the current window, with no popup of their own.</summary>
        private static readonly HashSet<WindowState> Waits = new HashSet<WindowState> { WindowState.WaitForUpdate, WindowState.WaitForExternalProcess };

        [Fact]
        public void Every_screen_name_and_window_state_the_controller_opens_is_drawn_by_the_view_from_the_shipped_files()
        {
            var screens = new XElement("screens",
                XElement.Load(ConfigurationHelper.GetScreenSystemFileFullPath()).Elements(),
                XElement.Load(ConfigurationHelper.GetScreenProductFileFullPath()).Elements());
            var failures = new List<string>();

            foreach (var (name, state) in ControllerScreens())
            {
                if (WindowKinds.TryGetValue(state, out var kind))
                {
                    // A products screen the files don't hold is drawn as the default one (036 FindScreenByName); any other
                    // kind must be held, and no name may stand for a screen of another kind.
                    var held = screens.Elements().Where(e => (string)e.Attribute("name") == name).Select(e => e.Name.LocalName).ToList();
                    if (name != null && kind != null && !held.Contains(kind) && (kind != "screen" || held.Count > 0))
                        failures.Add($"{state} '{name}': no <{kind} name=\"{name}\"> in the shipped screens");
                    continue;
                }

                // The popups read what the controller sends with them: the manager code step, the mobile orders, a promo.
                var rig = new ViewRig().Show(ViewRig.Screen(WindowState.Function, "МенюРаб")).Show(ViewRig.Screen(state, name ?? string.Empty, d =>
                {
                    d.AuthState = "id";
                    d.MobileScreen = XmlSerializerHelper.Serialize(new MobileScreenData());
                    d.PromoDto.Add(XmlSerializerHelper.Serialize(new QrInfo { Name = "Акция", State = QrInfo.QrState.Added }));
                })).Run();
                // A popup that needs more of the controller's data than these stops the view before its frame: it is
                // drawn, from that data. A state the view doesn't draw leaves the window as it was, with no popup.
                if (rig.Frames.Count == 2 && rig.Last.Modal == null && !Waits.Contains(state))
                    failures.Add($"{state} '{name}': the view draws nothing");
            }

            Assert.True(failures.Count == 0, string.Join("\n", failures.Distinct()));
        }

        [Theory]
        [InlineData(WindowState.Function, "ВыборСлужбыДоставки", "ДостСлужбаКурьер", "", "ДостСлужбаКурьер")]
        [InlineData(WindowState.Function, "ДостВыборТипаЗаказаДоставки", "ДостТипКурьер", "", "ДостТипКурьер")]
        [InlineData(WindowState.Function, "ЭкранОплМоб", "ОплМоб", "", "ОплМоб")]
        [InlineData(WindowState.Function, "ЭкранСохранМоб", "СохранМобЗак", "", "СохранМобЗак")]
        [InlineData(WindowState.Function, "МенюСбросЗак", "МенюСбрСброс", "", "МенюСбрСброс")]
        [InlineData(WindowState.KitchenTurnOffConfirmation, "", "", "Да", "Да")]
        [InlineData(WindowState.DTRunnerCommandChoice, "dtrunnercommandchoicepopup", "", "РаннерАрВыкл", "РаннерАрВыкл")]
        [InlineData(WindowState.DTRunnerCommandChoice, "dtrunnercommandchoicepopup", "", "Отмена", "РаннерАр")]
        public void Presses_on_the_delivery_mobile_bump_kitchen_and_runner_screens_reach_their_jobs(WindowState state, string screen, string button, string modal, string action)
        {
            var rig = new ViewRig().Show(ViewRig.Screen(state, screen)).Press(button, modal).Run();

            Assert.Equal(action, Assert.Single(rig.Actions));
        }

        [Theory]
        [InlineData("РаннерАр", WindowState.DTRunnerCommandChoice)]
        [InlineData("РаннерАр|РаннерАр", WindowState.Products)]
        [InlineData("Screen screenName:ИнфПоQRкоду 1 1 0", WindowState.ChooseInfoPromo)]
        [InlineData("Screen screenName:ОтмQRкод 1 1 0", WindowState.ChooseCancelPromo)]
        public void The_controller_opens_the_runner_choice_and_the_promo_choices_as_the_popups_the_view_draws(string presses, WindowState expected)
        {
            var harness = new Controller.ControllerHarness();
            harness.Start(new GetInitialDataCommandResult { CashNumber = "1", CashierName = "Иванов", IsCashierLogged = true, CashRegisterStatus = 1, IsConfigWithCashRegister = true });
            harness.Take<ViewData>();
            harness.Call();
            harness.Answer(XmlSerializerHelper.Serialize(new CommandResult("GetLastOrder")));
            ViewData view = null;
            foreach (var press in presses.Split('|'))
                view = harness.Press(press) ?? view;

            Assert.Equal(expected, view.WindowState);
        }

        [Fact]
        public void A_promo_still_being_added_opens_an_empty_info_popup_that_OK_closes()
        {
            var rig = new ViewRig().Show(ViewRig.Screen(WindowState.ChooseInfoPromo, "ИнфПоQRкоду",
                d => d.PromoDto.Add(XmlSerializerHelper.Serialize(new QrInfo { Name = "Акция" })))).Press("", "ОК").Run();

            Assert.Empty(Assert.IsType<PromoChoiceInfoWindow>(rig.Last.Modal).Choices);
            Assert.Equal("Назад", Assert.Single(rig.Actions));
        }

        [Fact]
        public void The_screen_a_made_combo_opens_is_a_products_screen_the_cashier_goes_on_from()
        {
            using var rig = new Controller.ChainRig();
            rig.SendProducts();
            rig.Press("AddProduct 1001 0");
            rig.Press("AddProduct 2001 0");
            rig.Press("Selected 0");
            // СделБлКомбо makes the middle combo of the selected burger and opens the standard combo screen.
            var view = rig.Press("СделБлКомбо");
            Assert.Equal(("СтКомбо/Обед", "Средний"), (view.Screen, rig.HostOrder().Combos.Single().Size.Name));

            Assert.Equal("ИтогЗл", Assert.Single(new ViewRig().Show(view).Press("ИтогЗл").Run().Actions));
            rig.Press("УдалЗаказ");
        }

        [Fact]
        public void The_dessert_hints_ok_opens_its_panel_over_the_products()
        {
            using var rig = new Controller.ChainRig();
            rig.SendProducts();
            rig.Press("AddCombo C1 Средний");
            rig.Press("AddProduct 2001 0");
            Assert.Equal("Предложите десерт", rig.Press("Подсказка").ErrorMsg);
            // With a combo and no dessert the hint hands on its panel (CashierHints.xml screenToGo); ОК draws it.
            var view = rig.Press("ОК");

            var drawn = new ViewRig().Show(view).Press("Выход").Run();
            Assert.Null(drawn.Last.Modal);
            Assert.Contains(((NormalWindow)drawn.Last.Window).Above.Buttons, b => b.Id == "Выход");
            Assert.Equal("Screen screenName: 0 0 1", Assert.Single(drawn.Actions));
            rig.Press("УдалЗаказ");
        }

        /// <summary>
        /// The (screen name, state) of each ChangeScreen call of 001; the name is null where the call
        /// names no screen of the Par files (an expression, an empty name or a popup's text).
        /// </summary>
        private static IEnumerable<(string, WindowState)> ControllerScreens()
        {
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(root.FullName, "001_BusinessLogicComponentController")))
                root = root.Parent;
            var call = new Regex(@"ChangeScreen\(\s*(?<name>[^;]*?),\s*(?:Entities\.Enums\.)?WindowState\.(?<state>\w+)");
            foreach (var file in Directory.GetFiles(Path.Combine(root.FullName, "001_BusinessLogicComponentController", "src"), "*.cs", SearchOption.AllDirectories))
            {
                if (file.EndsWith("ButtonAddWriteoffTender.AddTender.cs")) // out of the build
                    continue;
                foreach (Match m in call.Matches(File.ReadAllText(file)))
                {
                    var text = m.Groups["name"].Value.Trim();
                    var literal = Regex.Match(text, @"^@?""([^"" ]+)""$|^(?:Windows\.)?(?:Id|ScreenSystemId)\.(\w+)\.ToString\([^)]*\)$");
                    var name = literal.Success ? literal.Groups[1].Value + literal.Groups[2].Value : null;
                    yield return (name, Enum.Parse<WindowState>(m.Groups["state"].Value));
                }
            }
        }
    }
}
