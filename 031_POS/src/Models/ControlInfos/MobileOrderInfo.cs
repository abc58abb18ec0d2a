/*
 * One entry in a mobile order list: number, title, selection flag and background colour, all unset
 * until assigned.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IMobileOrderInfo"/>
    public class MobileOrderInfo : IMobileOrderInfo
    {
        public string Number { get; set; }
        public string Title { get; set; }
        public bool IsSelect { get; set; }
        public string BackgroundColor { get; set; }
    }
}
