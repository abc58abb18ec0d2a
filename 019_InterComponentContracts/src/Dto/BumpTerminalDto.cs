namespace InterComponentContracts.Dto
{
	/// <summary>
	///     Объект, описывающий данные о кассе Bump Bar.
	/// </summary>
	public class BumpTerminalDto
	{
		/// <summary>
		/// Plain data for a bump bar terminal; no field is checked.
		/// </summary>
		public int Id { get; set; }

		public string Code { get; set; }

		public string Name { get; set; }

		public string RegisteredExternalOperation { get; set; }
	}
}
