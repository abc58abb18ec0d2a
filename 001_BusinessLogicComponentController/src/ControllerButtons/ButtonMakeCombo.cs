using System;
using BusinessLogicComponent.Controller.ControllerWindows;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
    /// <summary>
    /// Handles "Сделать комбо" button pressing. This button is located on sizes menu windows.
    /// </summary>
    public class ButtonMakeCombo : ButtonBase
    {
        #region Private fields

        private readonly Size sizeOptions;

        #endregion

        #region .ctors

        public ButtonMakeCombo(BusinessLogicControllerComponent controller, Size sizeOptions) : base(controller)
        {
            this.sizeOptions = sizeOptions ?? throw new ArgumentNullException(nameof(sizeOptions));
        }

        #endregion
        
        #region Public methods

        /// <summary>
        /// Ignored unless the order is a new sale; an unknown size button or an empty function from
        /// the model also ends the press without calling the model.
        /// </summary>
        public override void Action()
        {
            if (Controller.OrderNew.State != OrderState.Sales)
            {
                // Если состояние заказа не Новая продажа, значит контроллер не должен реагировать на нажатие.
                return;
            }

            var comboSizeName = GetComboSizeName(Controller.ControllerUserAction);

            if (string.IsNullOrEmpty(comboSizeName))
            {
                return;
            }

            // ErrorMsg and Function are written by the model call and checked in that order, so an
            // error wins over a returned function.
            Controller.OrderNew.ProcessMakeComboButton(comboSizeName, Controller.OrderNew.InternalOrder.GetComboWithStopListDto(Controller.ProductsAndCombos), out Controller.ErrorMsg, out Controller.Function);

            if (!string.IsNullOrEmpty(Controller.ErrorMsg))
            {
                Controller.ShowError(Controller.ErrorMsg);
                return;
            }

            if (string.IsNullOrEmpty(Controller.Function))
            {
                return;
            }

            // если функция добавления размера комбо пуста то эту кнопку не нужно перехватывать
            // (она уйдет как есть на кастомную)
            // будет плохо, если при этом разработчики не определят новую
            // кнопку в элементе интерфейса с именем DefaultHandlerButton

            var nextScreen = GetNextScreen(Controller.ControllerUserAction);

            // В next screen модель может затереть предыдущий экран, поэтому подготавливаем его тут
            if (!string.IsNullOrEmpty(nextScreen))
            {
                // The screen is changed before the state switches to CallModel because the model
                // may overwrite the previous screen.
                Controller.ChangeScreen(nextScreen);
            }

            Controller.ComponentState = ControllerStates.CallModel;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Keeps only the part after the first slash, so "X/Салаты" becomes "СтКомбо/Салаты" for
        /// the big combo and "БлКомбо/Салаты" for every other action.
        /// </summary>
        private string GetNextScreen(string action)
        {
            var thisScreenName = Controller.Screen;
            var positionOfSlash = thisScreenName.IndexOf("/", StringComparison.Ordinal);
            if (positionOfSlash != -1)
                thisScreenName = thisScreenName.Substring(positionOfSlash + 1);

            if (action == Id.СделБлКомбо.ToString())
            {
                return string.Format("{0}/{1}", "СтКомбо", thisScreenName);
            }

            return string.Format("{0}/{1}", "БлКомбо", thisScreenName);
        }        

        /// <summary>
        /// Button sizes are shifted one step down: the middle button picks the Small size, big
        /// picks Middle, very big picks Big; anything else yields empty, which stops Action.
        /// </summary>
        private string GetComboSizeName(string action)
        {
            if (action == Id.СделСтКомбо.ToString())
            {
                return sizeOptions.Small;
            }
            if (action == Id.СделБлКомбо.ToString())
            {
                return sizeOptions.Middle;
            }
            if (action == Id.SizeVeryBigCombo.ToString())
            {
                return sizeOptions.Big;
            }
            return string.Empty;
        }
        #endregion
    }
}
