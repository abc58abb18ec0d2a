/*
 * A plain bag of settable string properties with no logic or checks; each value stays null until a
 * caller sets it, and nothing here ties one property to another.
 */
namespace BusinessLogicComponent.Controller
{
	public class AdviceMessages
	{
		public string ScreenName { get; set; }

		public string HintToChangeSize { get; set; }
 
		public string HintForComboStep1 { get; set; }

		public string HintForComboStep2 { get; set; }

		public string ComboStepName2 { get; set; }

		public string HintForComboStep3 { get; set; }

		public string ComboStepName3 { get; set; }

		public string HintForFourthChoice { get; set; }

		public string ScreenToGo { get; set; }

		public string HintForDesserts { get; set; }

		public string HintForKidsCombo { get; set; }
	}
}
