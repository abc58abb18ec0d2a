/*
 * Creates popup window view models, passing each one the injected button factory and this factory
 * itself.
 */
using POS.ViewModels.Cash.Popups;
using POS.ViewModels.Interfaces;

namespace POS.ViewModels.Cash.Factories
{
    public class PopupFactory : IPopupFactory
    {
        private readonly IMainBtnsFactory mainBtnsFactory;
        public PopupFactory(IMainBtnsFactory mainBtnsFactory)
        {
            this.mainBtnsFactory = mainBtnsFactory;
        }
        public IPopupWindowViewModel Create()
        {
            return new PopupWindowViewModel(mainBtnsFactory, this);
        }
    }
}
