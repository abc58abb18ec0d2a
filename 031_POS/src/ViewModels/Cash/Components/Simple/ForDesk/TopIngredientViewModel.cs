using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using ReactiveUI;

namespace POS.ViewModels.Cash.Components.Simple.ForDesk
{
    /// <summary>
    /// Вкладка модификатора в гриль-меню.
    /// </summary>
    public class TopIngredientViewModel : ReactiveObject, ITopIngredientViewModel
    {
        private readonly IButtonTopFactory buttonFactory;
        private IButtonTopViewModel headerBtn;
        private bool isVisible;

        public TopIngredientViewModel(IButtonTopFactory buttonFactory, ITopIngredientControlInfo info, IWindowInfo window)
        {
            this.buttonFactory = buttonFactory;
            ManualUpdate(info, window);
        }

        public IButtonTopViewModel HeaderBtn { get => headerBtn; set => this.RaiseAndSetIfChanged(ref headerBtn, value); }

        public bool IsVisible { get => isVisible; set => this.RaiseAndSetIfChanged(ref isVisible, value); }

        public void ManualUpdate(ITopIngredientControlInfo info, IWindowInfo window)
        {
            // The header is created once and then updated in place, so the view keeps the same
            // button object.
            if (HeaderBtn == null)
                HeaderBtn = buttonFactory.Create(info.HeaderInfo, window);
            else
                HeaderBtn.ManualUpdate(info.HeaderInfo);
            // info.HeaderInfo must be non-null. Tab visibility follows the header's visibility.
            IsVisible = info.HeaderInfo.IsVisible;
        }

        public void ClearContent()
        {
            IsVisible = false;
        }
    }
}
