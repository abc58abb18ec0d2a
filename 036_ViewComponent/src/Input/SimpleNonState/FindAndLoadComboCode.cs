/*
 * Fills in a button's code and its flags from loaded XML, but only while code is still null or
 * empty. The search stops at the first "btn" element whose name attribute equals input. The code
 * text and any isCombo, isComboPart, size, comboSize and isHappyHour attributes are copied out. A
 * missing attribute leaves the caller's ref value as it was. The flag attributes become true only
 * when their value is "1".
 */
using System.Xml.Linq;

namespace ViewComponent.Input.SimpleNonState
{
	internal class FindAndLoadComboCode
	{
		private readonly XElement loadedCodes;

		public FindAndLoadComboCode(
			XElement loadedCodes)
		{
			this.loadedCodes = loadedCodes;
		}

		public void LoadCodes(string input, ref string code, ref bool isCombo, ref bool isComboPart, ref string isHappyHour, ref string codeSize, ref string comboSize)
		{
			if (string.IsNullOrEmpty(code))
			{
				foreach (var btn in loadedCodes.Elements("btn"))
				{
					if (btn.Attribute("name").Value == input)
					{
						code = btn.Element("code").Value;
						if (btn.Element("code").Attribute("isCombo") != null)
							isCombo = btn.Element("code").Attribute("isCombo").Value == "1";
						if (btn.Element("code").Attribute("isComboPart") != null)
							isComboPart = btn.Element("code").Attribute("isComboPart").Value == "1";
						if (btn.Element("code").Attribute("size") != null)
							codeSize = btn.Element("code").Attribute("size").Value;
						if (btn.Element("code").Attribute("comboSize") != null)
							comboSize = btn.Element("code").Attribute("comboSize").Value;
						if (btn.Element("code").Attribute("isHappyHour") != null)
						{
							isHappyHour = btn.Element("code").Attribute("isHappyHour").Value;
							// Returning here and breaking below both end the search after the
							// first match.
							return;
						}
						break;
					}
				}
			}
		}
	}
}
