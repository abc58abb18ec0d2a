/*
 * Picks a new Avalonia control for a control view model by testing which view-model interface the
 * model implements. The tests run top to bottom as one conditional chain, so the first interface
 * that matches decides the control. A model that implements several of these interfaces gets the
 * control of the earliest one listed. Each call builds a fresh control and does not attach the
 * model to it.
 */
namespace POS.Views.Controls.Cash.CommonControls.Factories;

using Avalonia;
using Avalonia.Controls;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using POS.ViewModels.Interfaces.Kitchen;
using POS.Views.Controls.Cash;
using POS.Views.Controls.Cash.CommonControls.Simple;
using POS.Views.Controls.Kitchen;
using POS.Views.Interfaces;

/// <summary>
/// Holds no state, so one instance can serve any number of calls.
/// </summary>
public class CommonControlFactory : ICommonControlFactory
{
    /// <summary>
    /// A null model fails every type test and so yields null, the same as a model of an unlisted
    /// type.
    /// </summary>
    public Control Create(IControlViewModel model)
    {
        // Order matters here: a model implementing both IMessageViewModel and
        // ISimpleMessageViewModel gets a MessageControl, not a SimpleMessageControl. Place a
        // narrower interface above any broader one it could overlap with when adding entries.
        Control c =
            model is IButtonViewModel ? new BtnControl() :
            model is IHeaderPageViewModel ? new HeaderControl() :
            model is IPaymentViewModel ? new PaymentInfoControl() :
            model is IWaitInfoViewModel ? new WaitInfoControl() :
            model is IMessageViewModel ? new MessageControl() :
            model is ISimpleMessageViewModel ? new SimpleMessageControl() :
            model is IMessageScrollableViewModel ? new MessageScrollableControl() :
            model is ITextBoxViewModel ? new TextBoxControl() :
            model is IIngredientsViewModel ? new IngredientsControl() :
            model is IKeyboardViewModel ? new KeyboardControl() :
            model is ITitleAndInputForKeyboardViewModel ? new TitleAndInputForKeyboardControl() :
            model is ITitleAndInputForKeyboardDeliveryViewModel ? new TitleAndInputForKeyboardDeliveryControl() :
            model is IListBoxForChoiceViewModel ? new ListBoxForChoiceControl() :
            model is ITextBlockViewModel ? new TextBlockControl() :
            model is ITextBlockWithViewBoxViewModel ? new TextBlockWithViewBoxControl() :
            model is ITextBlockUnderlineViewModel ? new TextBlockUnderlineControl() :
            model is IBlueLineViewModel ? new BlueLineControl() :
            model is IProcessLauncherViewModel ? new ProcessLauncherControl() :
            model is IProgressViewModel ? new ProgressInfoControl() :
            model is IProgressDocViewModel ? new ProgressDocControl() :
            model is IReportViewModel ? new ReportInfoControl() :
            model is IReportDocViewModel ? new ReportDocControl() :
            model is IEmployeeFoodBlockViewModel ? new EmployeeFoodBlockControl() :
            model is IEmployeeFoodOrderHistoryViewModel ? new EmployeeFoodOrderHistoryControl() :
            model is IMobileOrdersViewModel ? new MobileOrdersControl() :
            model is ICheckForMobileOrderViewModel ? new CheckForMobileOrderControl() :
            model is IImageFromByteArrayViewModel ? new ImgFromByteArrayControl() :
            model is IExpiredKitchenOrdersViewModel ? new ExpiredKitchenOrdersControl() : null;
        // Null here means no interface matched, so callers get no control to place and must handle
        // that case themselves.
        return c;
    }
}
