namespace POS.Views.Controls.Cash.CommonControls.ForCheck
{
    /// <summary>
    /// Vertical bounds used to decide whether a receipt element is within the scrolled view. Y1 is
    /// the top and Y2 the bottom; element offsets are measured from CurrentY1.
    /// </summary>
    public struct VisibilityBoundariesForScroll
    {
        /// <summary>
        /// Верхняя граница экрана
        /// </summary>
        public double CurrentY1;

        /// <summary>
        /// Нижняя граница экрана
        /// </summary>
        public double CurrentY2;

        /// <summary>
        /// Y1 смещение объекта относительно scrollOverInfo.CurrentY1
        /// </summary>
        public double ElemY1;

        /// <summary>
        /// Y2 смещение объекта относительно scrollOverInfo.CurrentY1
        /// </summary>
        public double ElemY2;
    }
}
