/*
 * Holds fixed numeric layout values for the cash screen, used for grid sizing and proportions.
 */
namespace POS.ViewModels.Cash.Consts
{
    public class CashConsts
    {
        public const double MainBtnsColsAndRows = 10;
        public const double AdditionalBtnsColsAndRows = 4;
        public const double CheckClols = 5.5;
        public const double LowerBlockHeightCoefficient = 0.02;
    }
}
