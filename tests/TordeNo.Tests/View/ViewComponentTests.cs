using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using Brarovo.Front.Api.TordeNo.Configuration.Validators;
using Entities.Enums;
using NLog;
using Xunit;

namespace TordeNo.Tests.View
{
    /// <summary>The view registers the names of the buttons it shows in the static GridHelper: these tests run alone.</summary>
    [CollectionDefinition(nameof(ViewComponentTests), DisableParallelization = true)]
    [Collection(nameof(ViewComponentTests))]
    public class ViewComponentTests
    {
        [Fact]
        public void Shipped_configuration_passes_every_validator_and_reads_as_its_readers_read_it()
        {
            // The validator reads the shipped configuration files, and any error fails the test
            // with its messages.
            var result = new ConfigurationValidationService(LogManager.GetCurrentClassLogger()).Validate();
            Assert.False(result.HasErrors, result.GetErrorMessages());

            Assert.Contains("ВозмЗак", XElement.Load(ConfigurationHelper.GetManagerAuthButtonsFileFullPath()).Deserialize<List<string>>());
            Assert.NotEmpty(XmlSerializerHelper.Deserialize<HashSet<string>>(File.ReadAllText(ConfigurationHelper.GetStopListRestrictionFileFullPath())));
            ExceptionMessageProvider.Initialize(ConfigurationHelper.GetExceptionMessagesFileFullPath(), LogManager.GetCurrentClassLogger());
            // The localized text must exist and must not be empty.
            Assert.True(ExceptionMessageProvider.TryGetLocalizedString("Wrong PIN.", out var text) && text.Length > 0);
        }

        [Fact]
        public void First_screen_is_rendered_from_the_shipped_screens_and_reads_back_unchanged()
        {
            var rig = new ViewRig().Show(ViewRig.Screen(WindowState.Products)).Run();

            var frame = Assert.Single(rig.Frames);
            var screen = XmlSerializerHelper.Deserialize<TwoWindows>(frame);
            var window = Assert.IsType<NormalWindow>(screen.Window);
            Assert.Null(screen.Modal);
            // The shipped products screen holds 90 buttons, the first being the burger.
            Assert.Equal(90, window.Block.Buttons.Count);
            Assert.Equal("Бургер", window.Block.Buttons[0].Id);
            Assert.Contains(window.Under.Buttons, b => b.Id == "ИтогЗл");
            // Written again, the screen gives the same XML (a null text comes back as an empty one).
            Assert.Equal(Regex.Replace(frame, "<\\w+ />", string.Empty), Regex.Replace(XmlSerializerHelper.Serialize(screen), "<\\w+ />", string.Empty));
        }

        [Theory]
        [InlineData("Бургер", "AddProduct 1001 0")]
        [InlineData("Фри", "AddProduct 1002 0 Средний")]
        [InlineData("КомбоОбедБол", "AddCombo C1 Большой")]
        [InlineData("МенюРаб", "Screen screenName:МенюРаб 1 1 0")]
        [InlineData("ИтогЗл", "ИтогЗл")]
        [InlineData("Пять", "Пять")]
        public void A_press_on_the_products_screen_becomes_the_controller_action(string button, string action)
        {
            // Products and combos turn into Add commands. Other buttons pass through as their own
            // id.
            var rig = new ViewRig().Show(ViewRig.Screen(WindowState.Products)).Press(button).Run();

            Assert.Equal(action, Assert.Single(rig.Actions));
        }

        [Theory]
        [InlineData(WindowState.Function, "МенюМенедж", "ВозмЗак", "", "ВозмЗак")]
        [InlineData(WindowState.Function, "МенюМенедж", "ОтчетСмены", "", "ReportMarkup 1")]
        [InlineData(WindowState.Function, "МенюМенедж", "Калькулятор", "", "ExecuteCommand calc.exe true")]
        [InlineData(WindowState.Tender, "Наличные", "Руб500", "", "AddTender 50000")]
        [InlineData(WindowState.Confirm, "Обед", "", "Да", "Да")]
        [InlineData(WindowState.StornoSearchChoice, "Обед", "", "ПоДате", "StornoSelectDate")]
        [InlineData(WindowState.EmployeeTabNumber, "Обед", "", "ПинОчист", "EmployeeTabNumber ")]
        public void Presses_on_function_tender_and_popup_screens_reach_their_jobs(WindowState state, string screen, string button, string modal, string action)
        {
            // StartsWith is used because some actions carry arguments after the expected part.
            var rig = new ViewRig().Show(ViewRig.Screen(state, screen)).Press(button, modal).Run();

            Assert.StartsWith(action, Assert.Single(rig.Actions));
        }

        [Fact]
        public void In_delivery_mode_a_combo_button_shows_the_combo_price_of_the_delivery_category()
        {
            // In delivery mode the delivery category price, 280, wins over the stop-list price,
            // 260.
            var rig = new ViewRig().Show(ViewRig.Screen(WindowState.Products, set: d =>
            {
                d.CashWorkingMode = CashWorkingModes.Delivery;
                d.AllowedPriceCategoriesCombosLists[PriceCategory.Delivery] = "C1 Средний 280\n";
                d.AllowedStopListCombosList = "C1 Средний 260\n";
            })).Press("ЦеныОфОн").Run();

            var block = Assert.IsType<NormalWindow>(rig.Last.Window).Block;
            Assert.Equal((280m).ToPriceText(), block.Prices[block.Buttons.FindIndex(b => b.Id == "КомбоОбед")]);
        }

        [Fact]
        public void A_press_that_is_not_on_the_current_screen_is_dropped()
        {
            // Nothing reaches the controller, and the screen keeps none of the pressed button.
            var rig = new ViewRig().Show(ViewRig.Screen(WindowState.Function, "МенюРаб")).Press("ВозмЗак").Run();

            Assert.Empty(rig.Actions);
            Assert.DoesNotContain(rig.Last.Window is NormalWindow w ? w.Block.Buttons : null, b => b.Id == "ВозмЗак");
        }
    }
}
