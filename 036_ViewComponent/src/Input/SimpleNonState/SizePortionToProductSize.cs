/*
 * Maps a portion name to the configured product size name. Any other value, including null, gives
 * empty, which FindPrice treats as no portion chosen.
 */
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;

namespace ViewComponent.Input.SimpleNonState
{
	internal static class SizePortionToProductSize
	{
		public static string GetSizeString(string sizePortion, Settings settings)
		{
			switch (sizePortion)
			{
				case "Маленькая":
					return settings.Size.Small;
				case "Средняя":
					return settings.Size.Middle;
				case "Большая":
					return settings.Size.Big;
				default:
					return string.Empty;
			}
		}
	}
}
