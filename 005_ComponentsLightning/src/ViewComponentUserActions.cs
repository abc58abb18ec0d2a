/*
 * Takes one input at a time from a producer by means of two semaphores and turns it into a
 * user-action, modal-action or receipt-action string plus an action Guid. GetUserAction blocks on
 * the full semaphore, reads Input, classifies it by runtime type, and then releases the empty
 * semaphore so the producer can write the next input. The start action runs it once, and each
 * output action runs it again, so after start the component loops: it emits one action, then waits
 * for the next input. A closing input also sets the scheduler's Closing flag.
 */
using System;
using System.Threading;
using ComponentsLightning.Data;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Perfromance;

namespace ComponentsLightning
{
    public class ViewComponentUserActions : Component
    {
        private enum States
        {
            WaitForStart,
            SendUserAction
        }

        /// <summary>
        /// Results of the last classification; at most one of UserAction, ModalUserAction and
        /// ReceiptAction is set for any given input.
        /// </summary>
        public string UserAction = string.Empty;
        public string ModalUserAction = string.Empty;
        public string ReceiptAction = string.Empty;
        public Guid ActionGuid;

        /// <summary>
        /// fullView is awaited before Input is read, and emptyView is released after
        /// classification, so the producer must not replace Input while it is being read.
        /// </summary>
        private readonly Semaphore emptyView;
        private readonly Semaphore fullView;
        private readonly Scheduler engine;

        /// <summary>
        /// Written by the producer before it releases fullView; a null value is reported as the
        /// user action "null".
        /// </summary>
        public Input Input;

        private States ComponentState { get; set; }

        private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

        private readonly PerformanceActionLoggerWrapper perfActLog;

        public ViewComponentUserActions(Semaphore empty, Semaphore full, Scheduler engine, PerformanceActionLoggerWrapper perfActLog)
        {
            this.engine = engine;
            this.perfActLog = perfActLog;
            emptyView = empty;
            fullView = full;
            Input = new Input();
            InputStartUserActionsMessage startUserActionsMessage = new InputStartUserActionsMessage(this);
            messages.Add(startUserActionsMessage);
            OutputUserActionToBufferMessage userActionToBufferMessage = new OutputUserActionToBufferMessage(this);
            messages.Add(userActionToBufferMessage);
        }

        public override void Init()
        {
            ComponentState = States.WaitForStart;
        }

        public bool InputStartUserActionsCondtion()
        {
            return ComponentState == States.WaitForStart;
        }

        /// <summary>
        /// Clears all results first, so an input type not listed below produces empty strings and,
        /// if Input is not null, its Guid.
        /// </summary>
        private void GetUserAction()
        {
            UserAction = string.Empty;
            ModalUserAction = string.Empty;
            ReceiptAction = string.Empty;
            ActionGuid = Guid.Empty;
            // Blocks the calling thread until the producer signals that Input holds a new value.
            fullView.WaitOne();
            if (Input != null)
                ActionGuid = Input.actionGuid;
            if (Input == null)
                UserAction = "null";
            else
            {
                // For a normal window, only the first non-null part counts, in this order: block,
                // above, receipt, under; a later part is ignored when an earlier one is set.
                if (Input is NormalWindowInput nInput)
                {
                    UserAction = string.Empty;
                    if (nInput.blockInput != null)
                        UserAction = nInput.blockInput.buttonId;
                    else
                    {
                        if (nInput.aboveInput != null)
                        {
                            if (nInput.aboveInput is Buttons10Input input)
                                UserAction = input.buttonId;
                            else
                                UserAction = nInput.aboveInput.buttonId;
                        }
                        else
                        {
                            if (nInput.receiptInput != null)
                            {
                                // A receipt input with no button id becomes the marker "empty", so
                                // it is still told apart from no receipt action.
                                if (string.IsNullOrEmpty(nInput.receiptInput.buttonId))
                                    ReceiptAction = "empty";
                                else
                                    ReceiptAction = nInput.receiptInput.buttonId;
                            }
                            else
                            {
                                // With all four parts null, a normal-window input yields no action
                                // at all.
                                if (nInput.underInput != null)
                                    UserAction = nInput.underInput.buttonId;
                            }
                        }
                    }
                }
                else
                    if (Input is DriveThruWindowInput dinput)
                        UserAction = dinput.buttonId;
                    else
                        if (Input is ReportWindowInput ninput)
                            ModalUserAction = ninput.buttonId;
                        else
                            if (Input is PinWindowInput pinput)
                                ModalUserAction = pinput.buttonId;
                            else
                                if (Input is PaymentWaitInput pwinput)
                                    ModalUserAction = pwinput.buttonId;
                                else
                                    if (Input is EmployeeTabNumberWindowInput etninput)
                                        ModalUserAction = etninput.buttonId;
                                    else
                                        if (Input is ErrorWindowInput einput)
                                            ModalUserAction = einput.buttonId;
                                        else
                                            if (Input is ProcessWaitInput winput)
                                                ModalUserAction = winput.buttonId;
                                            else
                                                if (Input is ChoiceWindowInput chdAInput)
                                                    ModalUserAction = chdAInput.buttonId;
                                                else
                                                    if (Input is MobileOrderWindowInput modwinput)
                                                        ModalUserAction = modwinput.buttonId;
                                                    else
                                                        if (Input is ProgressWindowInput progwinput)
                                                            ModalUserAction = progwinput.buttonId;
                                                        else
                                                            if (Input is ProductInfoInput prdIputI)
                                                                ModalUserAction = prdIputI.buttonId; else
                                                                if (Input is KitchenListInput kitchList)
                                                                    ModalUserAction = kitchList.buttonId;
                                                                else if (Input is ExpiredKitchenOrdersInput ekd)
                                                                    ModalUserAction = ekd.buttonId;
                                                                else if(Input is GraphicInitialized)
                                                                    UserAction = "Input";
                                                                else if (Input is GraphicClosing)
                                                                    UserAction = "Closing";
            }

            // Released after every branch, including a null Input, so the producer can send its
            // next input.
            emptyView.Release();
            // The "Closing" string comes only from a GraphicClosing input; setting the scheduler
            // flag here happens before the action is emitted.
            if (UserAction == "Closing")
                engine.Closing = true;
            Log.Info("UserAction {@UserAction}, ModalUserAction {@ModalUserAction},  ReceiptAction {@ReceiptAction}, ActionGuid {@ActionGuid}",
                     UserAction, ModalUserAction, ReceiptAction, ActionGuid);
            perfActLog.LogActionGuid(ActionGuid, $"{nameof(ViewComponentUserActions)}.{nameof(GetUserAction)} umr:{UserAction},{ModalUserAction},{ReceiptAction}", nameof(GetUserAction));
            PerformanceMeasurement.PerformanceMeasurement.Current.SetViewUserAction(UserAction);
            PerformanceMeasurement.PerformanceMeasurement.Current.SetModalAction(ModalUserAction);
            // Moving to SendUserAction is what enables OutputUserActionAction, which then waits
            // for the next input.
            ComponentState = States.SendUserAction;
        }

        /// <summary>
        /// Runs only in WaitForStart; since the state never returns to it, this starts the loop
        /// once per Init.
        /// </summary>
        public void InputStartUserActionsAction()
        {
            Log.Debug("ViewComponentUserActions:InputStartUserActionsMessage message got.");
            GetUserAction();
        }

        public bool OutputUserActionCondition()
        {
            return ComponentState == States.SendUserAction;
        }

        /// <summary>
        /// Sends the current action and immediately blocks for the next one, which is why the
        /// handler calls GetUserAction again.
        /// </summary>
        public void OutputUserActionAction()
        {
            Log.Debug("ViewComponentUserActions:OutputUserActionToBufferMessage message sent.");
            GetUserAction();
        }
    }
}
