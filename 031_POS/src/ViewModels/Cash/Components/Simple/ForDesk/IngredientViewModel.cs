using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForDesk
{
    /// <summary>
    /// Строка ингредиента: значок, кнопки "+" и "-" (если разрешены), цена.
    /// </summary>
    public class IngredientViewModel : ReactiveObject, IIngredientViewModel
    {
        private readonly IButtonContentFactory buttonFactory;
        private IButtonContentViewModel minusButton;
        private IButtonContentViewModel plusButton;
        private IButtonContentViewModel icon;
        private string cost = string.Empty;
        private string title = string.Empty;
        private bool showLine;
        private bool isVisible;

        public IngredientViewModel(IButtonContentFactory buttonFactory, IIngredientControlInfo info, IWindowInfo window)
        {
            this.buttonFactory = buttonFactory;
            // The constructor runs the same fill as later updates.
            ManualUpdate(info, window);
        }

        public IButtonContentViewModel MinusButton { get => minusButton; set => this.RaiseAndSetIfChanged(ref minusButton, value); }
        public IButtonContentViewModel PlusButton { get => plusButton; set => this.RaiseAndSetIfChanged(ref plusButton, value); }
        public IButtonContentViewModel Icon { get => icon; set => this.RaiseAndSetIfChanged(ref icon, value); }
        public string Cost { get => cost; set => this.RaiseAndSetIfChanged(ref cost, value); }
        public string Title { get => title; set => this.RaiseAndSetIfChanged(ref title, value); }
        public bool ShowLine { get => showLine; set => this.RaiseAndSetIfChanged(ref showLine, value); }
        public bool IsVisible { get => isVisible; set => this.RaiseAndSetIfChanged(ref isVisible, value); }

        /// <summary>
        /// Each call builds new button view models instead of updating the existing ones.
        /// </summary>
        public void ManualUpdate(IIngredientControlInfo info, IWindowInfo window)
        {
            // A button missing from info becomes null, so that button has nothing to show.
            MinusButton = info.MinusButton == null ? null : buttonFactory.Create(info.MinusButton, window);
            PlusButton = info.PlusButton == null ? null : buttonFactory.Create(info.PlusButton, window);
            Icon = info.Icon == null ? null : buttonFactory.Create(info.Icon, window);
            // Without an icon the title is empty.
            Title = info.Icon != null ? string.Join(" ", info.Icon.Text) : string.Empty;
            Cost = info.Cost;
            ShowLine = info.ShowLine;
            // Visibility depends only on the icon being present, not on the plus or minus buttons.
            IsVisible = info.Icon != null;
        }

        /// <summary>
        /// Only hides the row. Buttons and texts stay as they were.
        /// </summary>
        public void ClearContent()
        {
            IsVisible = false;
        }
    }
}
