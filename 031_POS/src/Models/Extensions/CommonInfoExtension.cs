/*
 * Turns receipt data into the check models shown on the main panel. FillCheck and
 * FillCheckPositions both walk receipt items and pass each item's lines through
 * FillPositionsForCheck. The first converted line becomes the item's own name, count and price,
 * and the remaining lines become nested Positions. Line colours are adjusted on the way by
 * Normalize and ParseColor. SetColorForPositions recolours a finished tree in place, and
 * FillDictionary is a separate helper that pairs a key array with a value array.
 */
using System.Collections.Generic;
using System.Linq;
using POS.Models.ControlInfos;
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.Extensions;

/// <summary>
/// Расширение типов для основной панели.
/// </summary>
public static class CommonInfoExtension
{
    #region Public and internal methods

    /// <summary>
    /// Pairs keys[i] with vals[i]. It skips null or empty keys, keys that have no matching value
    /// and keys already in the dictionary, so the first occurrence wins. Example: keys
    /// {"a","","a","b"} with vals {"1","2","3"} give only a=1, because "b" sits at index 3, past
    /// the end of vals.
    /// </summary>
    public static void FillDictionary(this Dictionary<string, string> dic, string[] keys, string[] vals)
    {
        for(int i = 0; i < keys.Length; i++)
        {
            if(!string.IsNullOrEmpty(keys[i]) && i < vals.Length && !dic.ContainsKey(keys[i]))
            {
                dic.Add(keys[i], vals[i]);
            }
        }
    }

    /// <summary>
    /// Builds one top-level position per receipt item, keeping names in their original case. Unlike
    /// FillCheck, it copies no colour, command or active flag onto the item.
    /// </summary>
    public static ICheckPositionInfo[] FillCheckPositions(this ReceiptItem[] items)
    {
        var list = new List<ICheckPositionInfo>();
        foreach (var receiptItem in items)
        {
            var operation = new CheckPositionInfo();
            operation.Deleted = receiptItem.Deleted;
            var operations = FillPositionsForCheck(receiptItem.Lines.ToArray(), false);

            foreach (var positionInfo in operations)
            {
                // Deletion flows down only: a deleted item forces all its lines to deleted, but a
                // deleted line never marks the item.
                if(operation.Deleted && !positionInfo.Deleted)
                {
                    positionInfo.Deleted = true;
                }
            }

			// The first converted line supplies the item's own fields and is removed from the list
			// so it is not shown twice as a child.
			var main = operations.FirstOrDefault();
			if (main != null)
            {
                operation.Name = main.Name;
                operation.Count = main.Count;
                operation.Price = main.Price;
                operation.AlignmentForName = main.AlignmentForName;
                operation.ShowOnlyName = main.ShowOnlyName;
                operation.Level = main.Level;
                operation.NameWithStar = main.NameWithStar;
                operations.Remove(main);
            }

            // Positions stays unset, not empty, when the item had only its main line.
            if (operations.Count > 0)
            {
                operation.Positions = operations.ToArray();
            }

            list.Add(operation);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Recurses through nested Positions and writes the colour into every node in place. It returns
    /// the same array so calls can be chained.
    /// </summary>
    public static ICheckPositionInfo[] SetColorForPositions(this ICheckPositionInfo[] items, string color)
    {
        foreach (var checkPositionInfo in items)
        {
            checkPositionInfo.TextColor = color;
            checkPositionInfo.Positions?.SetColorForPositions(color);
        }

        return items;
    }
    #endregion

    #region Public and internal methods

    /// <summary>
    /// Copies the receipt's display flags and turns header lines into Messages. Each item becomes
    /// one position, with its first line as the item's fields and the other lines as children.
    /// </summary>
    public static CheckInfo FillCheck(this Receipt receipt)
    {
        var info = new CheckInfo();
        info.IsStopList = receipt.IsStopList;
        info.SelectedIndex = receipt.Selected;
        info.NumberOrder = receipt.NumberOrder;
        info.AdditionalInfoRight = receipt.NumberProduct;
        info.BtnText = receipt.Count;
        info.BackGroundForMessages = receipt.BackGroundForMessages;
        info.SelectEnabled = receipt.SelectEnabled;
        info.ScrollDown = receipt.ScrollDown;
        if(receipt.Header != null)
        {
            var positions = FillPositionsForCheck(receipt.Header.Lines.ToArray());
            info.Messages = positions.ToArray();
        }
        if(receipt.Items != null)
        {
            // i counts only items that produced at least one line, and IsActive reads i before it
            // increments. Example: with Selected = 1 and items A, B (no whole or normal lines) and
            // C, A is checked at 0, while B and C are both checked at 1. Only C then takes a
            // fallback command, "1".
            List<ICheckPositionInfo> cpis = new(); int i = 0;
            foreach(var receiptItem in receipt.Items)
            {
                var cpi = new CheckPositionInfo();
                cpi.Deleted = receiptItem.Deleted;
                cpi.ShowGreenDownBorder = receiptItem.Line;
                cpi.IsActive = (i == info.SelectedIndex) && info.SelectedIndex is not null;
                var opers = FillPositionsForCheck(receiptItem.Lines.ToArray());
                var position = opers.FirstOrDefault();
                if(position != null)
                {
                    cpi.TextColor = position.TextColor;
                    cpi.BackgroundTextColor = position.BackgroundTextColor;
                    cpi.Name = position.Name;
                    cpi.Count = position.Count;
                    cpi.Price = position.Price;
                    // A blank command falls back to the counter as text, for example "0" for the
                    // first item that has lines.
                    cpi.Command = string.IsNullOrWhiteSpace(position.Command) ? i.ToString() : position.Command;
                    cpi.AlignmentForName = position.AlignmentForName;
                    cpi.ShowOnlyName = position.ShowOnlyName;
                    cpi.Level = position.Level;
                    cpi.NameWithStar = position.NameWithStar;
                    i++;
                    opers.Remove(position);
                }
                if(opers.Count > 0)
                {
                    cpi.Positions = opers.ToArray();
                }
                cpis.Add(cpi);
            }
            info.Positions = cpis.ToArray();
        }
        return info;
    }

    /// <summary>
    /// Converts only WholeReceiptLine and NormalReceiptLine instances and skips any other line
    /// type. Whole lines carry text but no price or count. UpperText upper-cases names using the
    /// current culture, and NameWithStar is cleared in both branches.
    /// </summary>
    private static List<ICheckPositionInfo> FillPositionsForCheck(this ReceiptLine[] lines, bool UpperText = false)
    {
        var list = new List<ICheckPositionInfo>();
        foreach (var receiptLine in lines)
        {
            if (receiptLine is WholeReceiptLine wline)
            {
                var operation = new CheckPositionInfo();
                operation.Command = wline.Command;
                operation.AlignmentForName = wline.AlignmentForName;
                operation.ShowOnlyName = wline.ShowOnlyName;
                operation.Level = wline.Level;
                operation.NameWithStar = false;
                operation.Name = UpperText ? wline.Text.ToUpper() : wline.Text;
                operation.TextColor = Normalize(wline.Color);
                operation.BackgroundTextColor = ParseColor(wline.BackgroundTextColor);
                list.Add(operation);
            }
            else if (receiptLine is NormalReceiptLine nline)
            {
                var operation = new CheckPositionInfo();
                operation.Command = nline.Command;
                operation.Level = nline.Level;
                operation.AlignmentForName = nline.AlignmentForName;
                operation.ShowOnlyName = nline.ShowOnlyName;
                operation.Name = UpperText ? nline.Name.ToUpper() : nline.Name;
                operation.Price = nline.Price;
                operation.Count = nline.Count;
                operation.TextColor = Normalize(nline.Color);
                operation.BackgroundTextColor = ParseColor(nline.BackgroundTextColor);
                operation.NameWithStar = false;
                list.Add(operation);
            }
        }

        return list;
    }

    /// <summary>
    /// Maps "Black" or "0" to an empty string and passes every other value through unchanged.
    /// </summary>
    private static string Normalize(string color) => (color == "Black" || color == "0") ? string.Empty : color;

    /// <summary>
    /// Replaces a leading lowercase "ff" with "#". For example, "ff1a2b3c" becomes "#1a2b3c", while
    /// "#00ff00" and "FF1A2B3C" are returned as given.
    /// </summary>
    private static string ParseColor(string color)
    {
        if (color.StartsWith("ff"))
        {
            color = "#" + color[2..];
        }

        return color;
    }
    #endregion
}
