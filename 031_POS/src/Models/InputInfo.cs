using FrontLightning.Common.Enums;
using POS.Models.Interfaces;

namespace POS.Models
{
	/// <summary>
	/// Информация для действия с клавишей
	/// </summary>
	public class InputInfo : IInputInfo
	{
        public InputType Type { get; set; }
        public string Id { get; set; }

        /// <summary>
        /// Id starts empty rather than null.
        /// </summary>
        public InputInfo()
		{
            Id = string.Empty;
		}
	}
}
