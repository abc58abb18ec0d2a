/*
 * Reads one button definition from XML, with a system flag set only when the origin attribute is
 * exactly "system". It then adds a style entry, in enum order, for each ButtonStyle value that has
 * a child element of that name.
 */
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Linq;

namespace POS.Models.Data;

[DebuggerDisplay("{Title}")]
public class ButtonData
{
    public string[] Title { get; set; }

    public string BtnType { get; set; }

    public bool IsSystem { get; set; }

    public string TextSize { get; set; }

    public string IsStretched { get; set; }

    public List<ButtonStyleData> Styles = new();

    public ButtonData(XElement xbtn)
    {
        // Splits on the literal two characters backslash and n, not on a real newline; Title stays
        // null when the element is missing.
        Title = xbtn.Element("Title")?.FirstNode?.ToString().Split("\\n");
        BtnType = xbtn.Element("Type")?.FirstNode?.ToString();
        IsSystem = xbtn.Attribute("origin")?.Value == "system";
        TextSize = xbtn.Element("TextSize")?.FirstNode?.ToString();
        IsStretched = xbtn.Element("IsStretched")?.FirstNode?.ToString();

        foreach (var state in (ButtonStyle[])Enum.GetValues(typeof(ButtonStyle)))
        {
            var btnStateEl = xbtn?.Element(state.ToString());
            if (btnStateEl == null)
                continue;

            Styles.Add(new ButtonStyleData(state, btnStateEl));
        }
    }
}
