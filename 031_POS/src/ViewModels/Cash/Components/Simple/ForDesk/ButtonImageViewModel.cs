/*
 * Holds the three strings of one button style (text colour, background colour and image path),
 * copied from an IImageInfo at construction and again on each ManualUpdate.
 */
using FrontLightning.Common.Logging;

using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;

using ReactiveUI;
using System;

namespace POS.ViewModels.Cash.Components.Simple.ForDesk
{
	public class ButtonImageViewModel : ReactiveObject, IButtonImageViewModel
	{
		private string textColor = string.Empty;
		private string color = string.Empty;
		private string imagePath = string.Empty;

		public ButtonImageViewModel(IImageInfo info)
		{
			Fill(info);
		}

		public string TextColor
		{
			get { return textColor; }
			set { this.RaiseAndSetIfChanged(ref textColor, value); }
		}

		public string Color
		{
			get { return color; }
			set { this.RaiseAndSetIfChanged(ref color, value); }
		}

		public string ImagePath
		{
			get { return imagePath; }
			set { this.RaiseAndSetIfChanged(ref imagePath, value); }
		}

		public void Fill(IImageInfo info)
		{
			TextColor = info.TextColor;
			Color = info.Color;
			// Reading the image may throw. The exception is logged as a warning and ImagePath
			// keeps its previous value, while both colours are already set.
			try
			{
				ImagePath = info.Image;
			}
			catch (Exception ex)
			{
				CalvaraLog.Logger?.Warn(ex.Message);
			}
		}

		public void ManualUpdate(IImageInfo image)
		{
			Fill(image);
		}
	}
}
