/*
 * Holds a single header entry of type IButtonTopControlInfo.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    internal class TopIngredientControlInfo : ITopIngredientControlInfo
    {
        public IButtonTopControlInfo HeaderInfo { get; set; }
    }
}
