/*
 * Product cache component that, on an update request, builds product and combo data through the
 * provider, serializes it to XML into Result and hands it to its output message. A three-state
 * cycle in ComponentState orders this: WaitForWork accepts input, InProgress marks the rebuild,
 * WaitForSend lets the output message send Result, and sending returns to WaitForWork.
 */
namespace ProductCacheComponent
{
    using System;
    using Brarovo.Front.Api.TordeNo.Common.Helpers;
    using NLog;
    using ComponentBase;
    using InterComponentContracts.Dto;
    using InterComponentServices;

    public class ProductCacheComponent : Component
    {
        private readonly ILogger logger;
        private readonly ProductWithComboDataProvider productWithComboDataProvider;

        public ProductCacheComponent(ProductWithComboDataProvider productWithComboDataProvider, ILogger logger)
        {
            this.productWithComboDataProvider =
                productWithComboDataProvider ?? throw new ArgumentNullException(nameof(productWithComboDataProvider));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            InputUpdateProductCacheMessage inputUpdateProductCacheMessage = new InputUpdateProductCacheMessage(this);
            this.Messages.Add(inputUpdateProductCacheMessage);
            OutputResultProductCacheMessage productCacheMessage = new OutputResultProductCacheMessage(this);
            this.Messages.Add(productCacheMessage);
        }

        /// <summary>
        /// WaitForWork is the first member, so it is also the default value of ComponentState
        /// before InitComponent runs.
        /// </summary>
        private enum States
        {
            WaitForWork,
            WaitForSend,
            InProgress
        }

        private States ComponentState { get; set; }

        public string Result { get; private set; }

        public override void InitComponent()
        {
            this.ComponentState = States.WaitForWork;
        }

        public bool InputProductCommandCondition()
        {
            States condition = this.ComponentState;
            // Input is also accepted in WaitForSend, so a new request rebuilds and replaces a
            // Result that has not been sent yet.
            return condition == States.WaitForWork || condition == States.WaitForSend;
        }

        public void InputProductCommandAction()
        {
            try
            {
                ComponentState = States.InProgress;
                logger.Trace("Получаем список продуктов и комбо.");
                var productsWithCombosData = productWithComboDataProvider.CreateData();
                this.Result = XmlSerializerHelper.Serialize(productsWithCombosData);
            }
            catch(Exception ex)
            {
                this.logger.Error(ex);
                // On failure Result becomes an empty string instead of keeping old data, and the
                // finally block still moves to WaitForSend, so the output message sends the empty
                // result.
                this.Result = string.Empty;
            }
            finally
            {
                this.ComponentState = States.WaitForSend;
            }
        }

        public bool OutputProductCacheCondition()
        {
            return this.ComponentState == States.WaitForSend;
        }

        public void OutputProductCacheAction()
        {
            this.ComponentState = States.WaitForWork;
        }
    }
}
