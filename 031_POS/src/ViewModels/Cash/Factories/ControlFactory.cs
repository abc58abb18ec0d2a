/*
 * Turns a control description into its view model by testing the description's runtime interface
 * and constructing the matching view model with the window and whichever sub-factory or agent that
 * view model needs. The sub-factories arrive through the constructor and are exposed as
 * properties, several with public setters, so assigning a new factory takes effect on the next
 * Create call. Each call builds a new instance and nothing is cached; a description of an unknown
 * type ends in an exception rather than a null result.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Simple.ForDesk;
using POS.ViewModels.Cash.Components.Simple.ForGrid;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using POS.ViewModels.Interfaces.Kitchen;
using System;

namespace POS.ViewModels.Cash.Factories
{
	public class ControlFactory : IControlFactory
	{
		/// <summary>
		/// The agent is private and is passed only to the list box, second list box and process
		/// launcher view models.
		/// </summary>
		private IAgentModel agent { get; set; }
		public IButtonContentFactory ButtonContentFactory { get; set; }
		/// <summary>
		/// Same interface type as ButtonContentFactory but filled from a separate constructor
		/// argument; only the mobile orders view model receives it, while plain buttons use
		/// ButtonContentFactory.
		/// </summary>
		public IButtonContentFactory ButtonCoreFactory { get; set; }
		public IButtonTopFactory ButtonTopFactory { get; set; }
		public IIngredientFactory IngredientFactory { get; set; }
		public IKeyboardButtonsFactory KeyboardButtonsFactory { get; set; }
		/// <summary>
		/// These factories can be assigned only by the constructor, unlike the ones above with
		/// public setters.
		/// </summary>
		public IOrderHistoryPositionFactory PositionFactory { get; private set; }
		public IHistoryOrdersFactory HistoryOrdersFactory { get; private set; }
		public IMobileOrderFactory MobileOrderFactory { get; private set; }
		public ICheckPositionFactory CheckPositionFactory { get; private set; }
		public IImageFromByteArrayContentFactory ImageFromByteArrayContentFactory { get; private set; }
		public IExpiredKitchenOrderFactory ExpiredKitchenOrderFactory { get; set; }

		/// <summary>
		/// buttonContentFactory and buttonCoreFactory share a type, so swapping those two arguments
		/// still compiles but changes which factory plain buttons and mobile orders receive.
		/// </summary>
		public ControlFactory(IAgentModel agent, IButtonContentFactory buttonContentFactory,
			IButtonTopFactory buttonTopFactory, IIngredientFactory ingredientFactory,
			IKeyboardButtonsFactory keyboardButtonsFactory, IOrderHistoryPositionFactory positionFactory,
			IHistoryOrdersFactory historyOrdersFactory, IMobileOrderFactory mobileOrderFactory,
			ICheckPositionFactory checkPositionFactory, IButtonContentFactory buttonCoreFactory,
			IImageFromByteArrayContentFactory imageFromByteArrayContentFactory, IExpiredKitchenOrderFactory expiredKitchenOrderFactory)
		{
			this.agent = agent;
			KeyboardButtonsFactory = keyboardButtonsFactory;
			ButtonContentFactory = buttonContentFactory;
			ButtonTopFactory = buttonTopFactory;
			IngredientFactory = ingredientFactory;
			PositionFactory = positionFactory;
			HistoryOrdersFactory = historyOrdersFactory;
			MobileOrderFactory = mobileOrderFactory;
			CheckPositionFactory = checkPositionFactory;
			ButtonCoreFactory = buttonCoreFactory;
			ImageFromByteArrayContentFactory = imageFromByteArrayContentFactory;
			ExpiredKitchenOrderFactory = expiredKitchenOrderFactory;
		}

		/// <summary>
		/// Returns a fresh view model for the info; the window goes to every view model except the
		/// blue line one.
		/// </summary>
		public IControlViewModel Create(IControlInfo info, IWindowInfo window)
		{
			IControlViewModel model;

			// Type patterns are tested top to bottom and the first match wins, so an info
			// implementing several of these interfaces gets the view model of its earliest case,
			// and reordering the cases can change the result for such infos. A null info matches
			// no type pattern and falls to default.
			switch (info)
			{
				case IButtonControlInfo infoButton:
					model = new ButtonViewModel(ButtonContentFactory, infoButton, window); break;
				case IHeaderPageControlInfo infoPage:
					model = new HeaderPageViewModel(infoPage, window); break;
				case IPaymentControlInfo infoPayment:
					model = new PaymentViewModel(infoPayment, window); break;
				case ITextBoxControlInfo infoText:
					model = new TextBoxViewModel(infoText, window); break;
				case ISimpleMessageControlInfo infoSimpleMessage:
					// The simple message view model gets the order history position factory, the
					// same one the employee food block receives below.
					model = new SimpleMessageViewModel(infoSimpleMessage, window, PositionFactory); break;
				case IMessageControlInfo infoMessage:
					model = new MessageViewModel(infoMessage, window); break;
				case IMessageScrollableControlInfo infoMessageScroller:
					model = new MessageScrollableViewModel(infoMessageScroller, window); break;
				case IIngredientsControlInfo infoIngredients:
					model = new IngredientsViewModel(IngredientFactory, infoIngredients, window); break;
				case IKeyboardControlInfo infoKeyboard:
					model = new KeyboardViewModel(KeyboardButtonsFactory, infoKeyboard, window); break;
				case ITitleAndInputForKeyboardControlInfo infoKeyboardControlInfo:
					// The keyboard title and input view model gets ButtonTopFactory, while the
					// delivery variant in the next case receives no factory.
					model = new TitleAndInputForKeyboardViewModel(ButtonTopFactory, infoKeyboardControlInfo, window); break;
				case ITitleAndInputForKeyboardDeliveryControlInfo infoKeyboardDeliveryControlInfo:
					model = new TitleAndInputForKeyboardDeliveryViewModel(infoKeyboardDeliveryControlInfo, window); break;
				case IListBoxForChoiceControlInfo infoListBoxChoice:
					model = new ListBoxForChoiceViewModel(agent, infoListBoxChoice, window); break;
				case IListBoxForChoiceSecondControlInfo infoListBoxChoiceSecond:
					model = new ListBoxForChoiceSecondViewModel(agent, infoListBoxChoiceSecond, window); break;
				case ITextBlockControlInfo infoTextBlock:
					model = new TextBlockViewModel(infoTextBlock, window); break;
				case ITextBlockWithViewBoxControlInfo infoTextBlockWithViewBox:
					model = new TextBlockWithViewBoxViewModel(infoTextBlockWithViewBox, window); break;
				case ITextBlockUnderlineControlInfo infoTextBlockUnderline:
					model = new TextBlockUnderlineViewModel(infoTextBlockUnderline, window); break;
				case IWaitControlInfo infoWait:
					model = new WaitInfoViewModel(infoWait, window); break;
				case IBlueLineControlInfo infoLine:
					// The only view model built without the window.
					model = new BlueLineViewModel(infoLine); break;
				case IProcessLauncherControlInfo infoProcessLauncher:
					model = new ProcessLauncherViewModel(infoProcessLauncher, window, agent);
					break;
				case IProgressControlInfo infoProgress:
					model = new ProgressViewModel(infoProgress, window);
					break;
				case IProgressDocControlInfo infoDocProgress:
					model = new ProgressDocViewModel(infoDocProgress, window);
					break;
				case IReportControlInfo infoReport:
					model = new ReportViewModel(infoReport, window);
					break;
				case IReportDocControlInfo infoReportDoc:
					model = new ReportDocViewModel(infoReportDoc, window);
					break;
				case IEmployeeFoodBlockControlInfo infoEmployeeFoodBlock:
					model = new EmployeeFoodBlockViewModel(infoEmployeeFoodBlock, window, PositionFactory);
					break;
				case IEmployeeFoodOrderHistoryControlInfo infoEmployeeFoodHistory:
					model = new EmployeeFoodOrderHistoryViewModel(infoEmployeeFoodHistory, window, HistoryOrdersFactory);
					break;
				case IMobileOrdersControlInfo infoMobileOrder:
					model = new MobileOrdersViewModel(infoMobileOrder, window, MobileOrderFactory, ButtonCoreFactory);
					break;
				case ICheckForMobileOrderControlInfo infoCheckForMobileOrder:
					model = new CheckForMobileOrderViewModel(infoCheckForMobileOrder, window, CheckPositionFactory);
					break;
				case IImageFromByteArrayControlInfo infoImageFromByteArrayContentControlInfo:
					model = new ImageFromByteArrayViewModel(ImageFromByteArrayContentFactory, infoImageFromByteArrayContentControlInfo, window);
					break;
				case IExpiredKitchenOrdersControlInfo infoKitchenOrder:
					// Fully qualified because the POS.ViewModels.Kitchen namespace is not imported
					// here.
					model = new POS.ViewModels.Kitchen.ExpiredKitchenOrdersViewModel(infoKitchenOrder, window, ExpiredKitchenOrderFactory);
					break;
				default:
					// Any info type without a case, including null, throws a plain Exception, so a
					// new control info interface needs its own case here or Create fails at run
					// time.
					throw new Exception("The function has not found the control for this info.");
			}

			return model;
		}
	}
}
