using BusinessLogicComponent.Controller.ControllerWindows;
using Entities.Enums;
using InterComponentContracts.Dto.Combo;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BusinessLogicComponent.Controller.ControllerButtons
{
	/// <summary>
    /// Handles "Малый комбо (+17р)" button pressing. This button is located on main windows of Menu and All_menu: a button in the category for salads.
    /// </summary>
    internal class ButtonMakeSmallCombo : ButtonBase
    {
        #region Private fields

        // This field is an argument of the constructor.
        private readonly string screenToGo;

        // This field is an argument of the constructor.
        private readonly Size settingsSize;

        // Combos, which are defined using conditions of the method FindCombosByFirstStepProduct.
        private ComboDto[] foundedCombos;

        #endregion
        
        #region .ctors
        
        /// <summary>
        /// Constructs intance of the class.
        /// </summary>
        /// <param name="controller">An instance of the class <see cref="BusinessLogicControllerComponent"/>.</param>
        /// <param name="settingsSize">Object contains signs of sizes of combos.</param>
        /// <param name="screenToGo">Screen name, which will be used when program will open next screen.</param>
        /// <exception cref="ArgumentException">
        /// Thrown when string argument <paramref name="screenToGo"/> is empty.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="settingsSize"/> is null.
        /// </exception>
        public ButtonMakeSmallCombo(BusinessLogicControllerComponent controller, Size settingsSize, string screenToGo) : base(controller)
        {
            if (string.IsNullOrWhiteSpace(screenToGo))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(screenToGo));
            }

            this.settingsSize = settingsSize ?? throw new ArgumentNullException(nameof(settingsSize));
            this.screenToGo = screenToGo;
        }

        #endregion
        
		#region Public methods

        /// <summary>
        /// Handles the pressing. Calls command MakeCombo of the model, if one combo 
        /// for one salad is founded. Otherwise, programm opens a screen, which allow 
        /// to chose one of combos, which contains this salad with defined quantity of modificators.
        /// </summary>
        public override void Action()
        {
            // Needs a new sale with a selected, non-deleted item; Selected equal to -1 means
            // nothing is selected.
            if (Controller.OrderNew.State != OrderState.Sales || Controller.OrderNew.Selected == -1 || Controller.OrderNew.IsDeleted(Controller.OrderNew.Selected))
            {
                // Если состояние заказа не Новая продажа, значит контроллер не должен реагировать на нажатие.
                return;
            }

            string errorMsg = string.Empty;
            var internalItem = Controller.OrderNew.FindItem(Controller.OrderNew.Selected);

            // The first press searches matching combos; several show a chooser, one is applied at
            // once, none shows an error.
            if (Controller.ControllerUserAction == Id.СделСтКомбо.ToString())
            {
                foundedCombos = FindCombosByFirstStepProduct(internalItem, settingsSize.Small);

                if (foundedCombos.Length > 1)
                {
                    // The found combos are kept in the field so that the later
                    // "MakeComboFromSelected <code>" press can pick one of them by code.
                    Controller.ChooseComboData = XmlSerializerHelper.Serialize(foundedCombos.Select(ComboChooseDto.CreateFrom).ToArray());
                    Controller.ChangeScreen(Controller.Screen, WindowState.ChooseCombo, true);
                }
                else if (foundedCombos.Length == 1)
                {
                    Controller.OrderNew.MakeComboFromSelectedDish(foundedCombos[0], settingsSize.Small, out errorMsg, out Controller.Function);
                }
                else
                {
                    Controller.ShowError(InternalMessage.ComboCreationNotAvailableForThisDish);
                }
            }
            else if (Controller.ControllerUserAction.StartsWith("MakeComboFromSelected"))
            {
                // Expects the combo code as the second space-separated token; a missing token
                // throws, and foundedCombos is null if no search happened before.
                string id = Controller.ControllerUserAction.Split(' ')[1];
                var chosenCombo = foundedCombos.FirstOrDefault(a => a.Code == id);

                if (chosenCombo != null)
                {
                    Controller.OrderNew.MakeComboFromSelectedDish(chosenCombo, settingsSize.Small, out errorMsg, out Controller.Function);
                }
                else
                {
                    Controller.Log.Error($"Could not found combo!");
                }
            }
            
            // errorMsg stays empty when neither branch applied or the chooser was opened, so those
            // paths end at the Function check.
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                Controller.ShowError(errorMsg);
                return;
            }

            if (string.IsNullOrWhiteSpace(Controller.Function))
            {
                return;
            }
            
            // если функция добавления размера комбо пуста то эту кнопку не нужно перехватывать
            // (она уйдет как есть на кастомную)
            // будет плохо, если при этом разработчики не определят новую
            // кнопку в элементе интерфейса с именем DefaultHandlerButton
            // В next screen модель может затереть предыдущий экран, поэтому подготавливаем его тут
            Controller.ChangeScreen(screenToGo);
            // screenToGo is shown before CallModel for the same reason as in the big combo button:
            // the model may overwrite the previous screen.
            Controller.ComponentState = ControllerStates.CallModel;
        }
        #endregion
        
        #region Private methods

        /// <summary>
        /// A combo matches when its first variable group holds the item's article, it offers the
        /// requested size, and the item carries none of that product's forbidden modifiers; combos
        /// without groups are skipped.
        /// </summary>
        private ComboDto[] FindCombosByFirstStepProduct(InterComponentContracts.Models.InternalItem internalItem, string comboSizeName)
        {
            var result = new List<ComboDto>();
            foreach (var combo in Controller.ProductsAndCombos.GetCombosByPriceCategory(PriceCategory.Default))
            {
                if (combo.VariableGroups.Count <= 0)
                {
                    continue;
                }

                var firstStepProduct = combo.VariableGroups[0].Products.FirstOrDefault(p => p.Number == internalItem.Article);

                if (firstStepProduct == null)
                {
                    continue;
                }

                if (!combo.ComboSizeWithPrice.Any(s => s.ComboSizeName == comboSizeName))
                {
                    continue;
                }

                if (!internalItem.ContainsAnyModifier(firstStepProduct.ForbiddenModifiersCodes))
                {
                    result.Add(combo);
                }
            }
            return result.ToArray();
        }
        #endregion

    }
}
