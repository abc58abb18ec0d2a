/*
 * Keeps a list of T as one indented JSON array under a fixed external data key of an order,
 * reading and writing it through OrderExternalDataClient. AddRange merges new entities into any
 * list already stored there. The write is passed the caller's edit session.
 */
using System;
using System.Collections.Generic;
using CommandProcessorComponent.Interfaces;
using InterComponentServices;
using Newtonsoft.Json;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.TordeNo.Common;

namespace CommandProcessorComponent.Services
{
    public class ExternalDataRepository<T> : IRepositoryBase<T>
        where T : class
    {
        private readonly string externalDataKey;

        private readonly OrderExternalDataClient orderExternalDataClient;

        public ExternalDataRepository(OrderExternalDataClient orderExternalDataClient, string externalDataKey)
        {
            // The key names the stored list, so a blank key is rejected before any other argument
            // is checked.
            if (string.IsNullOrWhiteSpace(externalDataKey))
            {
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(externalDataKey));
            }

            this.orderExternalDataClient = orderExternalDataClient ?? throw new ArgumentNullException(nameof(orderExternalDataClient));
            this.externalDataKey = externalDataKey;
        }

        /// <summary>
        /// Stored entries come first and new ones are appended, e.g. stored [a, b] plus [c] is
        /// written back as [a, b, c]. When nothing is stored, Create writes the given list, so an
        /// empty list stores an empty array.
        /// </summary>
        public void AddRange(IOrder orderContext, IEditSession editSession, IList<T> entities)
        {
            var resultJson = orderExternalDataClient.Get(orderContext, externalDataKey);

            if (!string.IsNullOrWhiteSpace(resultJson))
            {
                var exists = JsonConvert.DeserializeObject<List<T>>(resultJson);
                exists.AddRange(entities);

                var result = JsonConvert.SerializeObject(exists, Formatting.Indented);
                
                orderExternalDataClient.Update(orderContext, result, externalDataKey, editSession);
            }
            else
            {
                var result = JsonConvert.SerializeObject(entities, Formatting.Indented);
                
                orderExternalDataClient.Create(orderContext, result, externalDataKey, editSession);
            }
        }
    }
}
