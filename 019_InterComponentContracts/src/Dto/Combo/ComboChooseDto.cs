/*
 * Builds a code-and-name choice from a ComboDto: CreateFrom rejects a null combo, and the private
 * constructor then rejects a null, empty or whitespace code or name.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentContracts.Dto.Combo
{
	public class ComboChooseDto
    {
        /// <summary>
        /// Leaves both properties null, and values set later skip the constructor's checks.
        /// </summary>
        public ComboChooseDto()
        {
        }

        private ComboChooseDto(string comboCode, string name)
        {
            // The code is checked before the name, so a combo with both blank reports comboCode.
            if (string.IsNullOrWhiteSpace(comboCode))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(comboCode));
            }
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(name));
            }
            ComboCode = comboCode;
            Name = name;
        }          

        public string ComboCode { get; set; }

        public string Name { get; set; }

        public static ComboChooseDto CreateFrom(ComboDto combo)
        {
            if (combo == null)
            {
                throw new ArgumentNullException(nameof(combo));
            }

            return new ComboChooseDto(combo.Code, combo.Name);
        }
    }
}
