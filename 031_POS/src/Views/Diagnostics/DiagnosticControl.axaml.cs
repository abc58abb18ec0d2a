/*
 * Shows a diagnostic panel only when the diagnostic mode setting is on, and on a button click
 * fills a label with a JSON-like text dump of whatever view model is the current DataContext. For
 * a cash window the text is spliced together by hand: an optional drive-thru entry, then zones A,
 * B and C, each serialized with System.Text.Json and stripped of its outer braces so extra
 * hand-written entries can sit inside the same object. Zone C also gets keyboard, payment and
 * ingredient entries inserted before its serialized properties. For a popup window the dump is a
 * run of separately serialized controls followed by the whole DataContext. A nested converter maps
 * interface-typed members to concrete classes so their runtime properties are written.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using FrontLightning.Common.Configs;
using POS.Models.Extensions;
using POS.Models.Interfaces;
using POS.ViewModels.Cash;
using POS.ViewModels.Cash.Components;
using POS.ViewModels.Cash.Components.Simple.ForDesk;
using POS.ViewModels.Cash.Components.Simple.ForGrid;
using POS.ViewModels.Cash.Popups;
using POS.ViewModels.Cash.Zones;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.Views.Diagnostics;

/// <summary>
/// Диагностическое окно запуска программы.
/// </summary>
public partial class DiagnosticControl : UserControl
{
    /// <summary>
    /// Captured once in the constructor, so a later change to the setting has no effect on an
    /// existing control; the click handler checks this copy, not the setting.
    /// </summary>
    private readonly bool isDiagnosticMode;

    /// <summary>
    /// Количество кнопок на клавиатуре доставки.
    /// </summary>
    private const int deliveryControlInfosCount = 3;

    /// <summary>
    /// Количество кнопок на клавиатуре стоплиста.
    /// </summary>
    private const int stopListControlInfosCount = 4;

    /// <summary>
    /// Диагностическое окно запуска программы.
    /// </summary>
    public DiagnosticControl()
    {
        this.InitializeComponent();
        this.isDiagnosticMode = CalvaraSettings.Settings.DiagnosticModeEnabled;
        // The subscription and the visibility are both decided here, once, so a hidden control
        // never reacts to the button.
        if (isDiagnosticMode)
        {
            IsVisible = true;
            btnGetInfo.Click += BtnGetInfo_Click;
        }
        else
        {
            IsVisible = false;
            btnGetInfo.Click -= BtnGetInfo_Click;
        }
    }

    private void BtnGetInfo_Click(object? sender, RoutedEventArgs e)
    {
        if (this.isDiagnosticMode)
        {
            var info = new StringBuilder();
            if (DataContext is CashWindowViewModel cashWindowViewModel)
            {
                // The outer object is built by hand: the drive-thru fragment, when present,
                // carries its own trailing comma, and the three zone fragments are joined with the
                // commas appended between them.
                info.Append(value: '{');
                if (cashWindowViewModel.DriveThru != null)
                {
                    info.AppendLine(value: GetDriveThruJsonFormat(cashWindowViewModel.DriveThru));
                }

                info.AppendLine(value: GetZoneJsonFormat(
                    zoneViewModel: cashWindowViewModel.ZoneA,
                    converter: new TypeMappingConverter<IZoneViewModel, ZoneAViewModel>()));
                info.Append(value: ',');
                info.AppendLine(value: GetZoneJsonFormat(
                    zoneViewModel: cashWindowViewModel.ZoneB,
                    converter: new TypeMappingConverter<IZoneViewModel, ZoneBViewModel>()));
                info.Append(value: ',');
                // Only zone C receives the window Title, which GetZoneJsonFormat writes as a final
                // "versionInfo" entry inside that zone's object.
                info.AppendLine(value: GetZoneJsonFormat(
                    zoneViewModel: cashWindowViewModel.ZoneC,
                    converter: new TypeMappingConverter<IZoneViewModel, ZoneCViewModel>(),
                    versionInfo: cashWindowViewModel.Title));
                info.Append(value: '}');
                lbInfo.Content = info.ToString();
            }
            else if (DataContext is PopupWindowViewModel popupWindowViewModel)
            {
                lbInfo.Content = SerializePopup(popupWindowViewModel);
            }
            else
            {
                // Any other DataContext, including null, shows this fixed text instead of a dump.
                lbInfo.Content = "lbDiagnosticInfo";
            }
        }
    }

    /// <summary>
    /// Produces "TypeName": {...}, with a trailing comma only for a concrete DriveThruViewModel;
    /// any other implementation yields an empty string, so the outer object simply has no
    /// drive-thru entry. Default options are used, so no interface-to-class mapping applies here.
    /// </summary>
    private string GetDriveThruJsonFormat(IDriveThruViewModel driveThru)
    {
        if (driveThru is DriveThruViewModel driveThruViewModel)
        {
            return $"\"{driveThru.GetType().Name}\": {JsonSerializer.Serialize(value: driveThruViewModel)},";
        }

        return string.Empty;
    }

    private static string GetZoneJsonFormat(
        IZoneViewModel? zoneViewModel,
        JsonConverter converter,
        string? versionInfo = null)
    {
        var result = new StringBuilder();
        // The key is the runtime type name; for a null zone the key is empty and the serializer
        // writes the text null, which the brace trimming below leaves unchanged.
        result.Append($"\"{zoneViewModel?.GetType().Name}\": {{");
        // Each helper below writes entries that end with a comma (or writes nothing), because the
        // serialized zone properties are appended right after them inside the same object.
        if (zoneViewModel is ZoneCViewModel zoneCViewModel)
        {
            FillKeyboardJson(result: result, zoneCViewModel: zoneCViewModel);
            FillPaymentCheckControl(result: result, zoneCViewModel: zoneCViewModel);
            FillIngridientsControl(result: result, zoneCViewModel: zoneCViewModel);
        }

        // The options are rebuilt on every call; each converter makes a member declared as the
        // interface serialize as the listed concrete class.
        var serlJsonStr = new JsonSerializerOptions
        {
            WriteIndented = true,
            Converters =
            {
                new TypeMappingConverter<IMainBtnsViewModels, MainBtnsViewModels>(),
                new TypeMappingConverter<IControlViewModel, ButtonViewModel>(),
                new TypeMappingConverter<IAdditionalTopBtnsViewModel, AdditionalTopBtnsViewModel>(),
                new TypeMappingConverter<IAdditionalBtnsViewModel, AdditionalBtnsViewModel>(),
                new TypeMappingConverter<IMainBtnsViewModel, MainBtnsViewModel>(),
                new TypeMappingConverter<IButtonContentViewModel, ButtonContentViewModel>(),
                new TypeMappingConverter<ICashierHeaderViewModel, CashierHeaderViewModel>()
            }
        };
        // The zone converter is added last so the root value, whose declared type is
        // IZoneViewModel, is written as the concrete zone class, for example ZoneAViewModel.
        serlJsonStr.Converters.Add(item: converter);
        // Trim removes every leading and trailing brace character, turning output like "{\n
        // \"X\": 1\n}" into "\n  \"X\": 1\n" so the properties splice into the object opened
        // above.
        result.Append(JsonSerializer
            .Serialize(value: zoneViewModel, options: serlJsonStr)
            .Trim(trimChar: '{')
            .Trim(trimChar: '}'));
        // The version text is placed inside quotes exactly as given, after a comma separating it
        // from the serialized properties.
        if (versionInfo != null)
        {
            result.Append(value: ',');
            result.AppendLine($"\"{"versionInfo"}\": \"{versionInfo}\"");
        }

        result.AppendLine(value: "}");
        return result.ToString();
    }

    /// <summary>
    /// Walks every button group of zone C and, for each IngredientsViewModel found, writes one
    /// "Ingridients" array whose items hold Title, Cost and the ToString text of the plus and minus
    /// commands. Two such controls produce two arrays under the same key.
    /// </summary>
    private static void FillIngridientsControl(StringBuilder result, IZoneCViewModel zoneCViewModel)
    {
        if (zoneCViewModel.MainBtnsViewModels?.BtnsViewModels?.Any() == true)
        {
            foreach (var btnsViewModel in zoneCViewModel.MainBtnsViewModels?.BtnsViewModels)
            {
                if (btnsViewModel?.ControlInfos?.Any() == true)
                {
                    foreach (var btnInfo in btnsViewModel.ControlInfos)
                    {
                        if (btnInfo is IngredientsViewModel ingredientsViewModel)
                        {
                            result.AppendLine("\"Ingridients\": [");

                            // The separator goes before every item except the first: with two
                            // ingredients the output is the first object, a line with a comma,
                            // then the second object.
                            var isFirstIngredient = true;
                            foreach (var viewModel in ingredientsViewModel.Ingredients)
                            {
                                if (!isFirstIngredient)
                                {
                                    result.AppendLine(value: ",");
                                }

                                isFirstIngredient = false;
                                result.AppendLine($"\t{{\"Title\": \"{viewModel.Title}\",");
                                result.AppendLine($"\t\"Cost\": \"{viewModel.Cost}\",");
                                result.AppendLine($"\t\"PlusButtonCommand\": \"{viewModel.PlusButton?.Command}\",");
                                result.Append($"\t\"MinusButtonCommand\": \"{viewModel.MinusButton?.Command}\"}}");
                            }

                            // The newline ends the last item's line, and the trailing comma keeps
                            // the array followed by the later entries of the zone object.
                            result.AppendLine();
                            result.AppendLine("],");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For every PaymentViewModel found in zone C's button groups, appends tab-indented ForPayment,
    /// Received and Change string entries, each followed by a comma; the locals only carry the
    /// values into that one append.
    /// </summary>
    private static void FillPaymentCheckControl(StringBuilder result, IZoneCViewModel zoneCViewModel)
    {
        var forPayment = string.Empty;
        var received = string.Empty;
        var change = string.Empty;
        if (zoneCViewModel.MainBtnsViewModels?.BtnsViewModels?.Any() == true)
        {
            foreach (var btnsViewModel in zoneCViewModel.MainBtnsViewModels?.BtnsViewModels)
            {
                if (btnsViewModel?.ControlInfos?.Any() == true)
                {
                    foreach (var btnInfo in btnsViewModel.ControlInfos)
                    {
                        if (btnInfo is PaymentViewModel paymentViewModel)
                        {
                            forPayment = paymentViewModel.ForPayment;
                            received = paymentViewModel.Received;
                            change = paymentViewModel.Change;
                            result.Append($"\t\"ForPayment\": \"{forPayment}\",\n\t\"Received\": \"{received}\",\n\t\"Change\": \"{change}\",");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Сереализует попап
    /// </summary>
    /// <param name="popupWindowViewModel">Попап</param>
    /// <returns>Строка с сериализованными данными</returns>
    private string SerializePopup(PopupWindowViewModel popupWindowViewModel)
    {
        // Pieces are appended in a fixed order: employee history, mobile orders, each recognised
        // control, then the whole DataContext. They are concatenated without separators, so the
        // result is a sequence of fragments rather than one object.
        var result = new StringBuilder();
        FillEmployeeHistoryData(result: result, popupWindowViewModel: popupWindowViewModel);
        FillMobileOrdersData(result: result, popupWindowViewModel: popupWindowViewModel);
        if (popupWindowViewModel.BtnsViewModels?.Any() == true)
        {
            foreach (var btnsViewModel in popupWindowViewModel.BtnsViewModels)
            {
                if (btnsViewModel?.ControlInfos != null)
                {
                    foreach (var controlInfo in btnsViewModel.ControlInfos)
                    {
                        // Only the listed concrete types are serialized, each with indented
                        // default options; any other control is skipped here.
                        switch (controlInfo)
                        {
                            case TextBoxViewModel textBoxViewModel:
                                result.Append(JsonSerializer.Serialize(textBoxViewModel, options: new() { WriteIndented = true }));
                                break;
                            case MessageViewModel aMessageViewModel:
                                result.Append(JsonSerializer.Serialize(aMessageViewModel, options: new() { WriteIndented = true }));
                                break;
                            case ListBoxForChoiceViewModel abListBoxForChoiceViewModel:
                                result.Append(JsonSerializer.Serialize(abListBoxForChoiceViewModel, options: new() { WriteIndented = true }));
                                break;
                            case SimpleMessageViewModel abSimpleMessageViewModel:
                                result.Append(JsonSerializer.Serialize(abSimpleMessageViewModel, options: new() { WriteIndented = true }));
                                break;
                            case OrderHistoryPositionViewModel abOrderHistoryPositionViewModel:
                                result.Append(JsonSerializer.Serialize(abOrderHistoryPositionViewModel, options: new() { WriteIndented = true }));
                                break;
                            case TextBlockViewModel abTextBlockViewModel:
                                result.Append(JsonSerializer.Serialize(abTextBlockViewModel, options: new() { WriteIndented = true }));
                                break;
                            case ReportDocViewModel abReportDocViewModel:
                                result.Append(JsonSerializer.Serialize(abReportDocViewModel, options: new() { WriteIndented = true }));
                                break;
                            case ProgressDocViewModel abProgressDocViewModel:
                                result.Append(JsonSerializer.Serialize(abProgressDocViewModel, options: new() { WriteIndented = true }));
                                break;
                        }
                    }
                }
            }
        }

        // Extends the zone converter list with mappings for the popup content interfaces, so
        // members declared as those interfaces are written with their concrete properties.
        var serlJsonStr = new JsonSerializerOptions
        {
            WriteIndented = true,
            Converters =
            {
                new TypeMappingConverter<IMainBtnsViewModels, MainBtnsViewModels>(),
                new TypeMappingConverter<IControlViewModel, ButtonViewModel>(),
                new TypeMappingConverter<IAdditionalTopBtnsViewModel, AdditionalTopBtnsViewModel>(),
                new TypeMappingConverter<IAdditionalBtnsViewModel, AdditionalBtnsViewModel>(),
                new TypeMappingConverter<IMainBtnsViewModel, MainBtnsViewModel>(),
                new TypeMappingConverter<IButtonContentViewModel, ButtonContentViewModel>(),
                new TypeMappingConverter<ISimpleMessageViewModel, SimpleMessageViewModel>(),
                new TypeMappingConverter<IOrderHistoryPositionViewModel, OrderHistoryPositionViewModel>(),
                new TypeMappingConverter<ITextBlockViewModel, TextBlockViewModel>(),
                new TypeMappingConverter<IReportDocViewModel, ReportDocViewModel>(),
                new TypeMappingConverter<IProgressDocViewModel, ProgressDocViewModel>()
            }
        };
        // The DataContext is passed as object, so it is serialized by its runtime type and
        // prefixed with that type's name.
        result.AppendLine($"{(DataContext?.GetType().Name)} {JsonSerializer.Serialize(value: DataContext, options: serlJsonStr)}");
        return result.ToString();
    }

    /// <summary>
    /// Each MobileOrdersViewModel is written as its own braced object keyed by its type name, with
    /// default options and a newline after each.
    /// </summary>
    private void FillMobileOrdersData(StringBuilder result, PopupWindowViewModel popupWindowViewModel)
    {
        if (popupWindowViewModel.BtnsViewModels?.Any() == true)
        {
            foreach (var btnsViewModel in popupWindowViewModel.BtnsViewModels)
            {
                if (btnsViewModel?.ControlInfos != null)
                {
                    foreach (var controlInfo in btnsViewModel.ControlInfos)
                    {
                        if (controlInfo is MobileOrdersViewModel mobileOrdersViewModel)
                        {
                            result.AppendLine($"{{\n\"{mobileOrdersViewModel.GetType().Name}\": \n{JsonSerializer.Serialize(value: mobileOrdersViewModel)}\n}}");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each EmployeeFoodOrderHistoryViewModel is serialized bare, with default options, one per
    /// line.
    /// </summary>
    private static void FillEmployeeHistoryData(StringBuilder result, PopupWindowViewModel popupWindowViewModel)
    {
        if (popupWindowViewModel.BtnsViewModels?.Any() == true)
        {
            foreach (var btnsViewModel in popupWindowViewModel.BtnsViewModels)
            {
                if (btnsViewModel?.ControlInfos != null)
                {
                    foreach (var controlInfo in btnsViewModel.ControlInfos)
                    {
                        if (controlInfo is EmployeeFoodOrderHistoryViewModel employeeFoodOrderHistoryViewModel)
                        {
                            var serializeObj = JsonSerializer.Serialize(value: employeeFoodOrderHistoryViewModel);
                            result.AppendLine(serializeObj);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes a "Keyboards" array with one object per qualifying button group of zone C; when there
    /// are no groups it returns without writing anything, so the zone has no Keyboards entry at
    /// all.
    /// </summary>
    private static void FillKeyboardJson(StringBuilder result, ZoneCViewModel zoneCViewModel)
    {
        if (zoneCViewModel.MainBtnsViewModels?.BtnsViewModels?.Any() != true)
        {
            return;
        }

        result.Append(value: "\n\"Keyboards\": [");

        var isFirstBtnsViewModel = true;
        foreach (var btnsViewModel in zoneCViewModel.MainBtnsViewModels.BtnsViewModels)
        {
            // A group is kept when it has at most 3 controls or exactly 4: counts 2, 3 and 4 are
            // written, while 5 or more are skipped.
            if (btnsViewModel.ControlInfos.Count > deliveryControlInfosCount &&
                btnsViewModel.ControlInfos.Count != stopListControlInfosCount)
            {
                continue;
            }

            // Skipped groups do not clear the flag, so commas appear only between groups that are
            // actually written.
            if (!isFirstBtnsViewModel)
            {
                result.Append(value: ',');
            }

            isFirstBtnsViewModel = false;

            var keyboardJsonStrBuilder = new StringBuilder();
            keyboardJsonStrBuilder.Append(value: '{');

            // QR title and input pairs are gathered across the whole group and written together as
            // one "QrCodes" array after the loop.
            var qrInputs = new List<QrInput>();

            foreach (var btnInfo in btnsViewModel.ControlInfos)
            {
                switch (btnInfo)
                {
                    case TitleAndInputForKeyboardViewModel viewModel:
                        qrInputs.Add(new QrInput { Title = viewModel.Title, Input = viewModel.Input });
                        break;

                    case TitleAndInputForKeyboardDeliveryViewModel deliveryViewModel:
                        keyboardJsonStrBuilder.Append($"\n\"DeliveryKeyboardInput\": \"{deliveryViewModel.Input}\",");
                        break;

                    case TextBoxViewModel textBoxViewModel:
                        keyboardJsonStrBuilder.Append($"\n\"StopListKeyboardInput\": \"{textBoxViewModel.Text}\",");
                        break;

                    // Grid position and span values are written unquoted, as numbers, each
                    // followed by a comma.
                    case KeyboardViewModel keyboardViewModel:
                        keyboardJsonStrBuilder.Append($"\n\"KeyboardRow\": {keyboardViewModel.Row},");
                        keyboardJsonStrBuilder.Append($"\n\"KeyboardColumn\": {keyboardViewModel.Column},");
                        keyboardJsonStrBuilder.Append($"\n\"KeyboardRowSpan\": {keyboardViewModel.RowSpan},");
                        keyboardJsonStrBuilder.Append($"\n\"KeyboardColumnSpan\": {keyboardViewModel.ColumnSpan},");

                        // Looks up the button set by the current language and then by the
                        // caps-lock state; a missing key at either level yields null and the
                        // button entry is omitted.
                        var keyboardBtnsVm = keyboardViewModel.Btns
                            .GetValueOrDefault(keyboardViewModel.KeyboardLanguage)
                            ?.GetValueOrDefault(keyboardViewModel.KeyboardCapsLock);

                        if (keyboardBtnsVm is KeyboardBtnsViewModel keyboardBtnsViewModel)
                        {
                            var serlJsonStr = new JsonSerializerOptions
                            {
                                WriteIndented = true,
                                Converters =
                                {
                                    new TypeMappingConverter<
                                        IKeyboardBtnsViewModel,
                                        KeyboardBtnsViewModel>()
                                }
                            };
                            // Unlike the other entries, this one is written without a trailing
                            // comma, which the check before "QrCodes" relies on.
                            keyboardJsonStrBuilder.Append(
                                $"\n\"{keyboardBtnsViewModel.GetType().Name}\": {JsonSerializer.Serialize(value: keyboardBtnsViewModel, options: serlJsonStr)}");
                        }
                        break;
                    default:
                        continue;
                }
            }

            if (qrInputs.Count > 0)
            {
                // A comma is needed only when the last entry did not already end with one and the
                // object is not still empty: after "{" or "...ColumnSpan\": 2," nothing is added,
                // after the serialized buttons' closing brace a comma is.
                if (keyboardJsonStrBuilder[index: keyboardJsonStrBuilder.Length - 1] != ','
                    && keyboardJsonStrBuilder[index: keyboardJsonStrBuilder.Length - 1] != '{')
                {
                    keyboardJsonStrBuilder.Append(value: ',');
                }

                keyboardJsonStrBuilder.Append($"\n\"QrCodes\": {JsonSerializer.Serialize(value: qrInputs)},");
            }

            // Drops one trailing comma so the object can close: "{\n\"DeliveryKeyboardInput\":
            // \"12\"," becomes "{\n\"DeliveryKeyboardInput\": \"12\"" before "\n}" is added.
            if (keyboardJsonStrBuilder[index: keyboardJsonStrBuilder.Length - 1] == ',')
            {
                keyboardJsonStrBuilder.Length--;
            }

            keyboardJsonStrBuilder.Append(value: "\n}");
            result.Append(value: keyboardJsonStrBuilder);
        }

        // The array ends with a comma because the serialized zone properties follow it inside the
        // same zone object.
        result.Append(value: "\n],");
    }

    /// <inheritdoc />
    public sealed override void Render(DrawingContext context)
    {
        // The stamp is recorded after the base rendering, once per render pass of this control.
        base.Render(context: context);
        RenderingMeasureExtension.AddStamp();
    }

    /// <summary>
    /// Registered for TType only, so when Write serializes the value as TImplementation the
    /// serializer picks that type's own handling instead of calling this converter again.
    /// </summary>
    private class TypeMappingConverter<TType, TImplementation> : JsonConverter<TType>
        where TImplementation : TType
    {
        /// <summary>
        /// Reads the JSON as the concrete class and returns it as the interface type, using the
        /// same options.
        /// </summary>
        public override TType? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return JsonSerializer.Deserialize<TImplementation>(reader: ref reader, options: options);
        }

        /// <summary>
        /// The serializer calls this only for non-null values by default and writes null itself, so
        /// the runtime-type fallback below always has a value to inspect.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, TType value, JsonSerializerOptions options)
        {
            try
            {
                // A value that is not a TImplementation is written with its own runtime type.
                // Any other exception here is swallowed.
                if (value is TImplementation implementation)
                {
                    JsonSerializer.Serialize(writer: writer, value: implementation, options: options);
                }
                else
                {
                    JsonSerializer.Serialize(writer, value, value!.GetType(), options);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Written by default serialization as objects with "Title" and "Input" string properties
    /// inside the "QrCodes" array.
    /// </summary>
    private class QrInput
    {
        public string Title { get; set; }
        public string Input { get; set; }
    }
}
