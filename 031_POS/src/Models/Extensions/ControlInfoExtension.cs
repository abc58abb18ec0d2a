/*
 * Turns screen entities made of Button definitions into control-info objects for the UI.
 * CreateControl lays buttons out on the entity's grid in row-major order, asks the factory for one
 * control per position and lets SpecificFill complete it by control type. Button parts take their
 * look from the ButtonData dictionary through CoreFill, either directly or through ButtonFill,
 * which builds fixed-command buttons and hands them to ButtonCoreControlInfoStorage. Keyboard,
 * ingredient and title panels are filled from the state of their specific block types.
 */
using POS.Models.Cache;
using POS.Models.ControlInfos;
using POS.Models.Data;
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Configuration;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace POS.Models.Extensions;

public static class ControlInfoExtension
{
    #region ButtonFill

    /// <summary>
    /// This is the fallback look for ids that have no ButtonData, and CoreFill then shows the
    /// button's own Id as its text. If it is never set, the same Id-text path still runs, since a
    /// null lookup result equals a null UnknownBtn.
    /// </summary>
    public static ButtonData UnknownBtn { get; set; }

    /// <summary>
    /// Builds a Normal-style button whose Command is always the command but whose look is looked up
    /// under sysBtnName when one is given. The storage key gets "-disabled" appended when isEnabled
    /// is false, so the enabled and disabled forms of one command use different keys.
    /// </summary>
    private static IButtonCoreControlInfo ButtonFill(string command, IDictionary<string, ButtonData>
        dicButtons, IFolderConfig folderConfig, string sysBtnName = "", bool isEnabled = true) =>
        ButtonCoreControlInfoStorage.GetOrAdd(isEnabled ? command : command + "-disabled", () =>
        {
            var button = new Button { Id = command, Style = ButtonStyle.Normal, IsEnabled = isEnabled };
            ButtonData data = null;
            dicButtons.TryGetValue(string.IsNullOrEmpty(sysBtnName) ? command : sysBtnName, out data);

            var control = new ButtonCoreControlInfo();
            CoreFill(control, data, button, folderConfig);

            return control;
        });

    #endregion

    #region CreateControl

    /// <summary>
    /// Each drive-thru navigation button is built from a fixed command name that also serves as its
    /// ButtonData key.
    /// </summary>
    public static void CreateControl(this IDriveThruInfo dti, IDictionary<string, ButtonData> dicButtons, IFolderConfig folderConfig)
    {
        dti.PreviousButton = ButtonFill("АвтЗакНаз", dicButtons, folderConfig);
        dti.NextButton = ButtonFill("АвтЗакВпер", dicButtons, folderConfig);
        dti.SearchButton = ButtonFill("АвтЗакПоиск", dicButtons, folderConfig);
        dti.ReloadButton = ButtonFill("АвтЗакОбнв", dicButtons, folderConfig);
        dti.ExitButton = ButtonFill("АвтЗакВых", dicButtons, folderConfig);
    }

    public static void CreateControl(this IHistoryOrdersInfo hoi, IDictionary<string, ButtonData> dicButtons, IFolderConfig folderConfig)
    {
        hoi.NextButton = ButtonFill("ИстЗакВперед", dicButtons, folderConfig);
        hoi.PreviousButton = ButtonFill("ИстЗакНазад", dicButtons, folderConfig);
    }

    private class Position
    {
        public int Row;
        public int Column;
        public int RowSpan;
        public int ColumnSpan;
    }

    public static IControlInfo[] CreateControl(this IEntityWithButtons entity, IDictionary<string, ButtonData> dicButtons, IControlInfoFactory controlInfoFactory, IFolderConfig folderConfig)
    {
        var list = new List<IControlInfo>();

        // One position is queued per button in button order and dequeued in the same order below,
        // so buttons left without a position once the queue is empty get no control.
        var positions = GenPositionsForControlsByButtons(entity.Buttons, entity.Rows, entity.Columns);
        foreach (var button in entity.Buttons)
        {
            if (!positions.TryDequeue(out var pos))
                break;

            // The clipped spans are written back, so this call changes the Button objects
            // themselves.
            button.RowSpan = pos.RowSpan;
            button.ColumnSpan = pos.ColumnSpan;

            var control = controlInfoFactory.Create(button, pos.Row, pos.Column);
            control.SpecificFill(button, entity, dicButtons, folderConfig);
            list.Add(control);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Cases are tested top to bottom, so a control matching several interfaces is filled only by
    /// the first matching case. Controls of no listed type, and keyboard or title controls on other
    /// block types, stay as the factory made them.
    /// </summary>
    private static void SpecificFill(this IControlInfo control, Button btn, IEntityWithButtons entity, IDictionary<string, ButtonData> dicButtons, IFolderConfig folderConfig)
    {
        switch (control)
        {
            // Панель заказов в заказах на мобильном телефоне
            case IMobileOrdersControlInfo mob:
                mob.UpButton = ButtonFill("МобЗакВверх", dicButtons, folderConfig);
                mob.DownButton = ButtonFill("МобЗакВниз", dicButtons, folderConfig);
                break;

            case IIngredientsControlInfo ici:
                if (entity is IngredientsBlock iblock)
                    IngredientsFill(ici, dicButtons, folderConfig, iblock);
                break;

            case IImageFromByteArrayControlInfo image:
                ImageFill(image);
                break;

            case IButtonCoreControlInfo core:
                ButtonData data = null;
                var btnId = btn.Id;
                dicButtons.TryGetValue(btnId, out data);
                // When the full id has no ButtonData, a 7-character combo suffix is cut first, so
                // "КОЛА БОЛ МКОМБО" becomes "КОЛА БОЛ". If that still misses, a size suffix is cut
                // (3 characters for " СР", 4 for " МАЛ" and " БОЛ"), giving "КОЛА". Only the
                // lookup key shrinks: btn.Id, and with it the control's Command, keeps the full
                // id.
                if (data == null)
                {
                    if (btnId.EndsWith(" МКОМБО") || btnId.EndsWith(" СКОМБО") || btnId.EndsWith(" БКОМБО"))
                    {
                        btnId = btnId[..^7];
                        dicButtons.TryGetValue(btnId, out data);
                    }
                }
                if (data == null)
                {
                    if (btnId.EndsWith(" МАЛ") || btnId.EndsWith(" СР") || btnId.EndsWith(" БОЛ"))
                    {
                        if (btnId.EndsWith(" СР"))
                            btnId = btnId[..^3];
                        else
                            btnId = btnId[..^4];
                        dicButtons.TryGetValue(btnId, out data);
                    }
                }
                CoreFill(core, data, btn, folderConfig);
                break;

            case IKeyboardControlInfo kci:
                if (entity is Block10X12 langBlock)
                    KeyboardFill(kci, folderConfig, langBlock.SelectedLanguage, langBlock.IsCapsLock);
                else if (entity is StopListBlock9X12 stopBlock)
                    KeyboardFill(kci, folderConfig, stopBlock.SelectedLanguage, null);
                break;

            case ITitleAndInputForKeyboardControlInfo tit when entity is Block10X12 tBlock:
                TitleAndInputForKeyboardFill(tit, tBlock);
                break;
        }
    }

    /// <summary>
    /// Gives each button one cell in row-major order whatever the spans of earlier buttons, so with
    /// 3 columns the fourth button lands at row 1, column 0. At most rows × columns positions are
    /// made, none if either is zero.
    /// </summary>
    private static Queue<Position> GenPositionsForControlsByButtons(List<Button> buttons, int rows, int columns)
    {
        var queue = new Queue<Position>();

        var index = 0;
        for (var i = 0; i < rows; i++)
        {
            if (index >= buttons.Count)
                break;

            for (var j = 0; j < columns; j++)
            {
                if (index >= buttons.Count)
                    break;

                var button = buttons[index];
                // As an example of the clipping below, with 4 columns a 2-wide button at column 3
                // gets ColumnSpan 2 + (4 - 3 - 2) = 1.
                var pos = new Position
                {
                    Column = j,
                    Row = i,
                    ColumnSpan = button.ColumnSpan,
                    RowSpan = button.RowSpan,
                };

                // корректируем размер, чтобы не выходить за границу сетки
                if (pos.Column + button.ColumnSpan > columns)
                    pos.ColumnSpan += columns - pos.Column - button.ColumnSpan;
                if (pos.Row + button.RowSpan > rows)
                    pos.RowSpan += rows - pos.Row - button.RowSpan;

                queue.Enqueue(pos);

                index++;
            }
        }

        return queue;
    }

    /// <summary>
    /// Buttons with an empty Id are only hidden. Without data, UnknownBtn supplies the type and
    /// styles, but system origin and TextSize are read from btn itself, so fallback buttons get an
    /// empty text size and product-folder bitmaps.
    /// </summary>
    private static void CoreFill(this IButtonCoreControlInfo info, ButtonData btn,
        Button button, IFolderConfig folderConfig)
    {
        var data = btn;

        info.IsVisible = !string.IsNullOrEmpty(button.Id);
        if (info.IsVisible)
        {
            if (data == null)
                data = UnknownBtn;

            info.IsEnabled = button.IsEnabled;

            if (data == UnknownBtn)
                info.Text = button.Id.Split("\\n");
            else
                info.Text = data?.Title ?? new string[0];

            var btype = data?.BtnType ?? string.Empty;
            var isSys = btn?.IsSystem ?? false;
            info.TextSize = btn?.TextSize ?? string.Empty;
            info.IsStretched = (data?.IsStretched ?? string.Empty) == "1";

            info.Command = button.Id;

            var allStyles = new List<IImageInfo>();
            // The default look is the template image named after the type, so an empty type gives
            // just ".png".
            IImageInfo defStyle = new ImageInfo(Path.Combine(folderConfig.PathToTemplateAssets, btype + ".png"));
            var currStyle = defStyle;
            if (data != null)
                foreach (var bStyle in data.Styles)
                {
                    var bitmap = bStyle.Bitmap;
                    IImageInfo stInfo = new ImageInfo();
                    if (!string.IsNullOrEmpty(bitmap))
                    {
                        var path = isSys ? Path.Combine(folderConfig.PathToSystemAssets, bitmap) :
                            Path.Combine(folderConfig.PathToProductAssets, bitmap);
                        stInfo.Image = path;
                    }

                    stInfo.TextColor = bStyle.TextColor ?? string.Empty;
                    stInfo.Color = bStyle.Color ?? string.Empty;
                    stInfo.DisplayType = bStyle.Style.ToString();

                    if (button.Style == bStyle.Style)
                        currStyle = stInfo;
                    else
                        allStyles.Add(stInfo);
                }

            // A button counts as an image button only when its current style came from the data
            // and names a bitmap. A current style without a bitmap still shows the template image.
            info.IsImage = !string.IsNullOrWhiteSpace(currStyle.Image) && currStyle != defStyle;

            info.StyleNormal = currStyle;
            if (string.IsNullOrWhiteSpace(currStyle.Image))
                info.StyleNormal.Image = defStyle.Image;

            // A pressed style is set only for a data-supplied Normal state. It takes the normal
            // image when it has none or the button is not an image button, so text buttons keep
            // one background while pressed.
            if (info.StyleNormal.DisplayType == ButtonStyle.Normal.ToString() && info.StyleNormal != defStyle)
            {
                info.StylePressed = allStyles.Where(c => c.DisplayType == ButtonStyle.Pressed.ToString()).FirstOrDefault();
                if (info.StylePressed != null)
                    if (string.IsNullOrWhiteSpace(info.StylePressed.Image) || !info.IsImage)
                        info.StylePressed.Image = info.StyleNormal.Image;
            }
        }
    }

    /// <summary>
    /// The top header at SelectedButton is drawn red with white text and the rest gainsboro with
    /// black. Empty names stay as hidden headers, so indexes keep matching. Exactly six ingredient
    /// rows are always produced, and rows past the block's list are blank.
    /// </summary>
    private static void IngredientsFill(this IIngredientsControlInfo ici, IDictionary<string, ButtonData> dicButtons, IFolderConfig folderConfig, IngredientsBlock iblock)
    {
        var ingridients = iblock.Ingridients.ToList();
        var topIng = iblock.TopIngridients.ToList();

        var list = new List<ITopIngredientControlInfo>();
        var index = 0;

        foreach (var top in topIng)
        {
            var ttop = new TopIngredientControlInfo();

            IButtonTopControlInfo tind = new ButtonTopControlInfo();
            tind.IsVisible = !string.IsNullOrEmpty(top);
            if (tind.IsVisible)
            {
                tind.Command = top;
                tind.Text = top;
                tind.Background = index == iblock.SelectedButton ? "Red" : "GainsBoro";
                tind.Foreground = index == iblock.SelectedButton ? "White" : "Black";
            }

            ttop.HeaderInfo = tind;

            list.Add(ttop);

            index++;
        }

        ici.TopIngredients = list.ToArray();

        var nlist = new List<IIngredientControlInfo>();
        IIngredientControlInfo ing;
        for (var i = 0; i < 6; i++)
        {
            ing = new IngredientControlInfo();
            if (i < ingridients.Count)
            {
                var i1 = ingridients[i];
                ing.ShowLine = i1.ShowLine;
                ing.Cost = i1.Cost;

                // Plus and minus buttons get the name followed by + or - as their command but
                // share the Плюс and Минус looks.
                if (i1.AllowPlus)
                    ing.PlusButton = ButtonFill($"{i1.Name}+", dicButtons, folderConfig, "Плюс");
                if (i1.AllowMinus)
                    ing.MinusButton = ButtonFill($"{i1.Name}-", dicButtons, folderConfig, "Минус");
                ing.Icon = ButtonFill(i1.Name, dicButtons, folderConfig, i1.Name, i1.IsEnabled);
            }
            else
            {
                ing.ShowLine = false;
                ing.Cost = "";
            }

            nlist.Add(ing);
        }

        ici.Ingredients = nlist.ToArray();
    }

    /// <summary>
    /// The two fixed buttons appear only while IsButtonVisible is set, and the one at
    /// SelectedButton is gray. Otherwise the control gets an empty array.
    /// </summary>
    private static void TitleAndInputForKeyboardFill(this ITitleAndInputForKeyboardControlInfo tit, Block10X12 tBlock)
    {
        var list = new List<IButtonTopControlInfo>();
        if (tBlock.IsButtonVisible)
        {
            var btns = new[] { "ТЕЛЕФОН", "ЭЛ.ПОЧТА" };
            var index = 0;
            foreach (var btn in btns)
            {
                IButtonTopControlInfo btt = new ButtonTopControlInfo();

                btt.IsVisible = true;
                btt.Command = btn;
                btt.Text = btn;
                btt.Background = index == tBlock.SelectedButton ? "Gray" : "GainsBoro";
                btt.Foreground = index == tBlock.SelectedButton ? "White" : "Black";

                list.Add(btt);

                index++;
            }
        }

        tit.BtnsInfo = list.ToArray();
    }

    /// <summary>
    /// Language 0 maps to Ru and any other value to En. Caps lock true gives Capital, while false
    /// and null both give Upper, so stop-list keyboards are upper case.
    /// </summary>
    private static void KeyboardFill(this IKeyboardControlInfo kci, IFolderConfig folderConfig, byte language, bool? capsLock)
    {
        var keyboard = new KeyboardData(language, capsLock, folderConfig.PathToSystemAssets);

        if (!capsLock.HasValue)
            kci.CapsLock = KeyboardCapsLock.Upper;
        else
            kci.CapsLock = capsLock.Value ? KeyboardCapsLock.Capital : KeyboardCapsLock.Upper;
        kci.Language = language == 0 ? KeyboardLanguage.Ru : KeyboardLanguage.En;

        kci.BtnsInfo = new KeyboardBtnsControlInfo();
        kci.BtnsInfo.Buttons = keyboard.buttons.ToArray();
    }

    /// <summary>
    /// Image controls need only to be made visible.
    /// </summary>
    private static void ImageFill(this IButtonCoreControlInfo info)
    {
        info.IsVisible = true;
    }

    #endregion
}
