/*
 * Tracks one cash-register initialization cycle. An incoming init message runs a blocking wait for
 * the register, and an outgoing message then reports the result. The state moves from Waiting to
 * Initializing to Initialized, and returns to Waiting when the outgoing message's Work runs. Each
 * message's condition reads that state. IsInitializedSuccess carries the result from the wait to
 * the outgoing message's Write.
 */
using System;
using ComponentBase;
using InterComponentContracts.Datas;
using NLog;

namespace CashConfigurationComponent
{
    public class CashConfigurationComponent : Component
    {
        private enum States
        {
            Waiting,
            Initializing,
            Initialized
        }
        
        private readonly CashRegisterWaiter cashRegisterWaiter;
        private readonly ILogger logger;
        
        /// <summary>
        /// Only InitComponent, WaitCashRegister and AfterInitAction write this field.
        /// </summary>
        private States componentState;
        
        public bool IsInitializedSuccess;

        public CashConfigurationComponent(ILogger logger, CashRegisterWaiter cashRegisterWaiter)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.cashRegisterWaiter = cashRegisterWaiter ?? throw new ArgumentNullException(nameof(cashRegisterWaiter));
            Messages.Add(new CashRegisterInitIsOverOutMsg(this));
            Messages.Add(new InitCashRegisterInpMsg(this));
        }

        public override void InitComponent()
        {
            componentState = States.Waiting;
        }

        #region InitCashRegisterInpMsg

        /// <summary>
        /// Initialized is also accepted, so a new request can start another wait before the
        /// previous result message has gone out.
        /// </summary>
        public bool InitCashRegisterMsgCondition() => componentState == States.Waiting ||
                                                      componentState == States.Initialized;

        public void WaitCashRegister()
        {
            componentState = States.Initializing;
            try
            {
                logger.Debug("Waiting cash register...");
                IsInitializedSuccess = cashRegisterWaiter.Wait();
                logger.Debug("Waiting cash register finished. {0}", IsInitializedSuccess);
            }
            catch (Exception e)
            {
                logger.Warn(e);
                IsInitializedSuccess = false;
            }
            finally
            {
                // This is set in finally so the result message becomes ready even when the wait
                // throws; in that case IsInitializedSuccess is false.
                componentState = States.Initialized;
            }
        }

        #endregion

        #region CashRegisterInitIsOverOutMsg

        public bool InitIsOverMsgCondition() => componentState == States.Initialized;
        

        public void AfterInitAction()
        {
            componentState = States.Waiting;
        }

        #endregion
    }
}
