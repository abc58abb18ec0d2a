/*
 * Bundles a combo code, a combo size, a step number and a step screen name into one object. The
 * constructor stores each argument unchanged in the public field of the same name, and a null
 * stays null.
 */
namespace BusinessLogicComponent.Controller
{
    /// <summary>
    /// Вспомогательный класс для описания параметров комбо-набора.
    /// </summary>
    public class StepInfo
    {
        public string comboCode;
        public string comboSize;
        public int comboStep;
        public string stepScreenName;

        public StepInfo(string comboCode, string comboSize, int comboStep, string stepScreenName)
        {
            this.comboCode = comboCode;
            this.comboSize = comboSize;
            this.comboStep = comboStep;
            this.stepScreenName = stepScreenName;
        }
    }
}
