using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace BusinessLogicComponent.Controller
{
    /// <summary> Класс информационных сообщений конроллера </summary>
    public class AdviceService
    {
        /// <summary> Контроллер </summary>
        private readonly BusinessLogicControllerComponent controller;

        /// <summary> Конструктор класса информационных сообщений </summary>
        /// <param name="controller"></param>
        public AdviceService(BusinessLogicControllerComponent controller)
        {
            this.controller = controller;
        }

        /// <summary> Службище вывода подсказок </summary>
        public void ShowAdvice()
        {
            // Если подсказки присутствуют
            if (controller.Advices.IsAdvicesExist())
            {
                // Проверка автокомбо
                if (controller.OrderNew.CheckAutoCombos(controller.AutoCombos))
                {
                    // The check's result only decides this log line; the listing below runs either
                    // way.
                    controller.Log.Info("Auto combos possible.");
                }

                controller.OrderNew.ListItemsForAdvice(controller.Advices, controller.AutoCombos);

                // Computed before the branches but read only by the third-level branch.
                var result = controller.Advices.IsAllAdditionalProductsExist(controller.DefaultScreen, controller.ScreensContentClient);

                // Выводим подсказки с комбо-позициями
                // -----------------------------------

                // Выводим подсказку с пропущенными комбо позициями
                // 1-й уровень
                if (controller.Advices.SearchCombos(out string advice))
                {
                    // Branches are tried in order and only the first match is shown, so
                    // first-level missing combos hide every later hint.
                    controller.ShowError(advice, true);
                }
                // 2-й уровень
                else if (controller.Advices.SearchCombosStep(out advice))
                {
                    controller.ShowError(advice, true);
                }
                // Иначе выводим подсказку с не выбранными позициями
                else if (controller.OrderNew.IsStandardComboExist() && !result)
                {
                    // ThirdAdvice also writes controller.AdditionalScreen through the out
                    // parameter, which is logged next.
                    controller.ShowError(controller.Advices.ThirdAdvice(out controller.AdditionalScreen), true);
                    controller.Log.Info("New additional screen: {0}", controller.AdditionalScreen);
                }
                else
                {
                    controller.ShowError(controller.Advices.ForthAdvice(), true);
                }
            }
            // Иначе выводим сообщение, что подсказок нет
            else
            {
                // A message is still shown here, so each call displays exactly one message.
                controller.ShowError(controller.Advices.GetAdviceMissingMessage(), true);
            }
        }

        /// <summary> Проверка, требуемся ли выдача АвтоИд подсказки </summary>
        /// <returns></returns>
        internal bool IsAutoIdAdviceRequired()
        {
            // All three conditions must hold; the first one that fails returns false.
            if (controller.Settings.Common.OrderOrigin != OrderOriginTypes.Pos) return false;
            if (controller.CashTerminalData.CashType != Entities.Enums.CashTypes.Unknown) return false;
            if (!controller.Settings.CVMService.RequestForCashierHintsEnabled) return false;

            return true;
        }
    }
}
