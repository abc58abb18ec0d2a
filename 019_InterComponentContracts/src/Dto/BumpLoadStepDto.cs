using System;

namespace InterComponentContracts.Dto
{
	/// <summary>
	///     Общий объект ответа при выполнениии команды Load Step Существующий (передающийся) между процессами
	/// </summary>
	public class BumpLoadStepDto
	{
		/// <summary>
		///     Конструктор
		/// </summary>
		public BumpLoadStepDto()
		{
		}

		/// <summary>
		///     Текст баннера
		/// </summary>
		public string StepText { get; set; } = string.Empty;

		/// <summary>
		///     Имя
		/// </summary>
		public string StepName { get; set; } = string.Empty;

		/// <summary>
		///     Цвет статуса
		/// </summary>
		public string StepColor { get; set; } = string.Empty;

		/// <summary>
		/// Optional message lines; empty by default, never null after construction.
		/// </summary>
		public string[] Message { get; set; } = Array.Empty<string>();
	}
}
