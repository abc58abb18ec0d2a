/*
 * Bridges an agent model and the cash window's child view models. The constructor stores the
 * injected children and subscribes Update to the agent's Event. Each incoming window either sets a
 * waiting or preloading state, or is passed to the zone, style, modal and drive-thru view models
 * through their ManualUpdate methods. Properties raise change notifications through ReactiveUI, so
 * the view follows the updates. OnClosed and LetsGo pass user actions back to the agent, and
 * Dispose removes the Event subscription.
 */
using System;
using ReactiveUI;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces;
using FrontLightning.Common.Enums;

using POS.Models;

namespace POS.ViewModels.Cash
{
    public class CashWindowViewModel : ReactiveObject, ICashWindowViewModel
    {
        /// <summary>
        /// Текущий агент. Здесь хранится модель.
        /// </summary>
        private readonly IAgentModel currentAgent;
        #region Properties
        public bool IsPreLoading
        {
            get => isPreLoading;
            set => this.RaiseAndSetIfChanged(ref isPreLoading, value);
        }
        /// <summary>
        /// Set to true when a waiting window arrives while the modal is hidden, and cleared on
        /// every other path through Update.
        /// </summary>
        private bool isPreLoading = false;

        public bool IsStarted
        {
            get => isStarted;
            set => this.RaiseAndSetIfChanged(ref isStarted, value);
        }

        /// <summary>
        /// Latches to true the first time Fill receives a non-null window; nothing in this class
        /// resets it.
        /// </summary>
        private bool isStarted = false;

        public bool IsVisibleVersion
        {
            get => isVisibleVersion;
            set => this.RaiseAndSetIfChanged(ref isVisibleVersion, value);
        }
        private bool isVisibleVersion;

        public DateTime Updated
        {
            get => updated;
            set => this.RaiseAndSetIfChanged(ref updated, value);
        }
        private DateTime updated;

        public IPopupWindowViewModel Modal
        {
            get => modal;
            set => this.RaiseAndSetIfChanged(ref modal, value);
        }
        private IPopupWindowViewModel modal;

        public ICashStyleViewModel CashStyle
        {
            get
            {
                return cashStyle;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref cashStyle, value);
            }
        }

        private ICashStyleViewModel cashStyle;

        /// <summary>
        /// Plain auto-property with no change notification; the constructor sets it once from the
        /// agent.
        /// </summary>
        public string Title { get; set; }

        public IZoneViewModel ZoneC
        {
            get
            {
                return zoneC;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref zoneC, value);
            }
        }
        private IZoneViewModel zoneC;

        public IZoneViewModel ZoneB
        {
            get
            {
                return zoneB;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref zoneB, value);
            }
        }
        private IZoneViewModel zoneB;

        public IZoneViewModel ZoneA
        {
            get
            {
                return zoneA;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref zoneA, value);
            }
        }
        private IZoneViewModel zoneA;

        public IDriveThruViewModel DriveThru
        {
            get => driveThru;
            set => this.RaiseAndSetIfChanged(ref driveThru, value);
        }
        private IDriveThruViewModel driveThru;

        public bool IsPosTopmost
        {
            get
            {
                return isPosTopmost;
            }
            set => this.RaiseAndSetIfChanged(ref isPosTopmost, value);

        }

        private bool isPosTopmost;
        #endregion
        public void OnClosed()
        {
            // The exit request goes to the agent as an InputInfo of type Exit; this class does not
            // close anything itself.
            InputInfo action = new InputInfo();
            action.Type = InputType.Exit;
            currentAgent.SendAction(action);
        }
        public CashWindowViewModel(IAgentModel agent, IPopupWindowViewModel popupViewModel, ICashStyleViewModel cashStyleViewModel, IZoneCViewModel zoneCViewModel, IZoneBViewModel zoneBViewModel, IZoneAViewModel zoneAViewModel, IDriveThruViewModel driveThruViewModel)
        {
            // The constructor assigns backing fields directly, so no property-change notifications
            // are raised during construction.
            this.currentAgent = agent;
            this.modal = popupViewModel;
            this.zoneC = zoneCViewModel;
            this.zoneB = zoneBViewModel;
            this.zoneA = zoneAViewModel;
            this.driveThru = driveThruViewModel;
            this.cashStyle = cashStyleViewModel;
            // This subscription keeps the view model reachable from the agent until Dispose(true)
            // removes it.
            currentAgent.Event += Update;
            Title = agent.Title;
            // This is only the starting value; Fill replaces it with the flag from each non-null
            // window.
            this.isVisibleVersion = agent.IsVersionVisible;
        }

        /// <summary>
        /// Обновление по событию
        /// </summary>
        public void Update(IWindowInfo window)
        {
            // A waiting window updates only topmost state and the modal or preload flag. The zones
            // and Updated stay unchanged.
            if (window != null && window.IsWaiting)
            {
                IsPosTopmost = window.IsPosTopmost;
                if (Modal.IsVisible)
                {
                    IsPreLoading = false;
                    // While the modal is visible it is refreshed with null modal data plus the
                    // window, and no preloader is shown.
                    Modal.ManualUpdate(null, window);
                    return;
                }
                else
                {
                    IsPreLoading = true;
                    return;
                }
            }
            // A null window also reaches this point: Fill then does nothing, but Updated is still
            // set to the current time.
            IsPreLoading = false;
            Fill(window);
            Updated = DateTime.Now;
        }

        private void Fill(IWindowInfo window)
        {
            if (window != null)
            {
                IsPosTopmost = window.IsPosTopmost;
                // When the window carries a modal, the zones and cash style keep their old state.
                // ZoneC is refreshed only when its flag is set.
                if (window.Modal == null)
                {
                    if(window.IsUpdateZoneCMainButtons)
                        ZoneC.ManualUpdate(window);
                    ZoneB.ManualUpdate(window);
                    ZoneA.ManualUpdate(window);
                    CashStyle.ManualUpdate(window);
                }
                // The modal is updated on every non-null window; a null window.Modal is passed
                // through as is.
                Modal.ManualUpdate(window.Modal, window);
                if (window.Modal == null)
                    DriveThru.ManualUpdate(window);
                if (!IsStarted)
                    IsStarted = true;
                IsVisibleVersion = window.IsVisibleVersion;
            }
        }

        public void LetsGo(string argument)
        {
            currentAgent.LetsGo(argument);
        }

        #region Dispose
        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed;

        /// <summary>
        /// Finalizer
        /// </summary>
        ~CashWindowViewModel() => Dispose(false);

        /// <summary>
        /// Dispose implementation
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Repeated calls, including the finalizer after an explicit Dispose, return early
            // here.
            if (disposed) return;

            // The handler is removed only on the explicit Dispose path, not from the finalizer.
            if (disposing)
                currentAgent.Event -= Update;

            disposed = true;
        }
        #endregion
    }
}
