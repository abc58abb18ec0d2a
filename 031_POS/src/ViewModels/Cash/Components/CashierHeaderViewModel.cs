/*
 * Drives the cashier header shown on the POS cash screen. ManualUpdate copies a window's cashier
 * data into bindable properties and sets the operation time limit and start time. A background
 * task started in the constructor refreshes the clock, the operation timer and the IsLong flag
 * once a second from that state. Action sends the configured command to the agent. Dispose cancels
 * the task and waits for it to finish.
 */
using Avalonia.Media.Imaging;
using FrontLightning.Common.Enums;
using FrontLightning.Common.Logging;
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;
using System;
using System.Globalization;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace POS.ViewModels.Cash.Components
{
    public class CashierHeaderViewModel : ReactiveObject, ICashierHeaderViewModel
    {
        private bool isVisible;
        private Bitmap? statusImage;
        private string statusImagePath = string.Empty;
        public string operationTimer = string.Empty;
        public string employee = string.Empty;
        private string time = string.Empty;
        private string sizePortion = string.Empty;
        private string cashNumber = string.Empty;
        public string cashType = string.Empty;
        private string orderCount = string.Empty;
        private string status = string.Empty;
        private string count = string.Empty;
        private string message = string.Empty;
        private bool isLong;
        private readonly IAgentModel agent;
        private readonly Task taskTime;
        private readonly CancellationTokenSource timerToken;
        private DateTime? currentOperationStartDateTime;
        private bool isActiveOperationTime;
        /// <summary>
        /// Holds a duration as an offset from the zero DateTime: 90 seconds is stored as 00:01:30
        /// on day one. MaxValue means no limit is set.
        /// </summary>
        private DateTime limitOperationTimer = DateTime.MaxValue;
        private bool disposed;

        public bool IsVisible
        {
            get => isVisible;
            set => this.RaiseAndSetIfChanged(ref isVisible, value);
        }

        public Bitmap? StatusImage
        {
            get => statusImage;
            set => this.RaiseAndSetIfChanged(ref statusImage, value);
        }

        public string OperationTimer
        {
            get => operationTimer;
            set => this.RaiseAndSetIfChanged(ref operationTimer, value);
        }

        public string Employee
        {
            get { return employee; }
            set => this.RaiseAndSetIfChanged(ref employee, value);
        }

        public string Time
        {
            get => time;
            set => this.RaiseAndSetIfChanged(ref time, value);
        }

        public string SizePortion
        {
            get => sizePortion;
            set => this.RaiseAndSetIfChanged(ref sizePortion, value);
        }

        public string CashNumber
        {
            get => cashNumber;
            set => this.RaiseAndSetIfChanged(ref cashNumber, value);
        }

        public string CashType
        {
            get => cashType;
            set => this.RaiseAndSetIfChanged(ref cashType, value);
        }

        public string OrderCount
        {
            get => orderCount;
            set => this.RaiseAndSetIfChanged(ref orderCount, value);
        }

        public string Status
        {
            get => status;
            set => this.RaiseAndSetIfChanged(ref status, value);
        }

        public string Count
        {
            get { return count; }
            set => this.RaiseAndSetIfChanged(ref count, value);
        }

        public string Message
        {
            get => message;
            set => this.RaiseAndSetIfChanged(ref message, value);
        }

        public bool IsLong
        {
            get => isLong;
            set => this.RaiseAndSetIfChanged(ref isLong, value);
        }

        public string Command { get; set; }

        public InputType ActionType { get; set; }

        public string StatusImageForTest { get; set; }

        public IAdditionalTopBtnsViewModel TopBtns { get; set; }

        /// <summary>
        /// The clock task starts here, so Time begins updating before ManualUpdate is first called.
        /// Command starts as the name of InputType.None.
        /// </summary>
        public CashierHeaderViewModel(IAgentModel agent, IAdditionalTopBtnsViewModel topBtns)
        {
            TopBtns = topBtns;
            ActionType = InputType.None;
            Command = ActionType.ToString();
            this.agent = agent;
            timerToken = new CancellationTokenSource();
            taskTime = new Task(changeTime, timerToken.Token);
            taskTime.Start();
        }

        /// <summary>
        /// Runs on the task started in the constructor and loops until the token is cancelled,
        /// pausing one second between passes. A cancel can take up to one sleep interval to be
        /// noticed.
        /// </summary>
        private void changeTime()
        {
            var token = timerToken.Token;
            while (!token.IsCancellationRequested)
            {
                var time = DateTime.Now;
                Time = time.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture).Replace(".", "/") + "  ";

                if (isActiveOperationTime)
                {
                    // If no start time is known, the timer shows 00:00. The "mm\:ss" format shows
                    // only the minutes part, so 1 h 05 min 10 s is shown as 05:10.
                    var duration = (currentOperationStartDateTime.HasValue ? DateTime.Now - currentOperationStartDateTime : TimeSpan.Zero)!.Value;
                    OperationTimer = duration.ToString(@"mm\:ss");
                }
                else
                {
                    OperationTimer = string.Empty;
                }

                // Subtracting the zero DateTime turns the stored limit back into a TimeSpan; for a
                // limit of 90 s, IsLong becomes true once more than 90 s have passed since the
                // start. With no start time the lifted subtraction is null and the comparison is
                // false. With no limit the TimeSpan is huge, so IsLong stays false.
                IsLong = DateTime.Now - currentOperationStartDateTime > limitOperationTimer - new DateTime();
                Thread.Sleep(1000);
            }

            // The loop only exits on cancellation, so this throws and ends the task in the
            // cancelled state.
            token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// With no cashier the header is hidden and every other property keeps its previous value.
        /// </summary>
        public void ManualUpdate(IWindowInfo window)
        {
            if (window.Cashier != null)
            {
                TopBtns.Disabled();
            }
            IsVisible = window.Cashier != null;
            if (window.Cashier != null)
            {
                ICashierInfo cashierInfo = window.Cashier;

                int orderTime = 0;
                // OperationTimer is read as whole seconds. An empty or non-numeric value turns the
                // timer off and removes the limit.
                if (!string.IsNullOrEmpty(cashierInfo.OperationTimer) && Int32.TryParse(cashierInfo.OperationTimer, out orderTime) == true)
                {
                    limitOperationTimer = new DateTime().AddSeconds(orderTime);
                    isActiveOperationTime = true;
                }
                else
                {
                    limitOperationTimer = DateTime.MaxValue;
                    isActiveOperationTime = false;
                }

                // The payment start time takes priority. The order creation time is used only when
                // no payment has begun.
                currentOperationStartDateTime = cashierInfo.PaymentBeginningTime ?? cashierInfo.OrderCreationTime;

                Employee = cashierInfo.Employee;
                SizePortion = cashierInfo.SizePortion;
                CashNumber = cashierInfo.CashNumber;
                CashType = cashierInfo.CashType;
                OrderCount = cashierInfo.OrderCount;
                Status = cashierInfo.Status;
                Count = cashierInfo.Count;
                Message = cashierInfo.Message;
                try
                {
                    // The bitmap is rebuilt only when the path changes, so repeated updates with
                    // the same image do not reload the file.
                    if (statusImagePath != cashierInfo.StatusImage)
                    {
                        statusImagePath = cashierInfo.StatusImage;

                        StatusImage = !string.IsNullOrEmpty(cashierInfo.StatusImage) ? new Bitmap(cashierInfo.StatusImage) : null;

                        StatusImageForTest = !string.IsNullOrEmpty(cashierInfo.StatusImage)
                            ? cashierInfo.StatusImage
                            : "";
                    }
                }
                catch (Exception ex)
                {
                    CalvaraLog.Logger?.Warn(ex.Message);
                    StatusImage = null;
                    // Clearing the remembered path means the next update with the same path tries
                    // to load the image again.
                    statusImagePath = string.Empty;
                }
            }
        }
        /// <summary>
        /// The finalizer passes false, so it only marks the object disposed and leaves the token
        /// and task alone.
        /// </summary>
        ~CashierHeaderViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // Cancel must come before Wait, otherwise the loop never exits and Wait blocks
                // indefinitely.
                timerToken?.Cancel();
                try
                {
                    // Blocks until the loop sees the cancel and ends, which can take up to about
                    // one second. Any exception from the ended task is logged here, not rethrown.
                    taskTime?.Wait();
                }
                catch (Exception ex)
                {
                    if (ex is TaskCanceledException)
                        CalvaraLog.Logger?.Info(ex.Message);
                    else
                        CalvaraLog.Logger?.Error(ex.Message);
                }
                finally
                {
                    taskTime?.Dispose();
                    timerToken?.Dispose();
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Sends the current Command and ActionType together as one input to the agent. A new
        /// InputInfo is built on each call.
        /// </summary>
        public void Action()
        {
            IInputInfo input = new InputInfo();
            input.Id = Command;
            input.Type = ActionType;
            agent.SendAction(input);
        }
    }
}
