/*
 * Stores a text payload on an order as several external data entries and reads it back.
 * ExternalDataConverter turns the text into a key-to-value map for a file name, and reassembles
 * text from such a map. The existing keys are derived from the entry at index 1. Writes and
 * deletes go through an edit session, one command per key. Each command's failure is logged and
 * reported as false instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Editors;

namespace InterComponentServices
{
    public class OrderExternalDataClient
    {
        private readonly ILogger logger;

        public OrderExternalDataClient(ILogger log)
        {
            logger = log;
        }

        /// <summary>
        /// All stops at the first failed command. Later entries are not added, while the ones
        /// already added stay in the edit session.
        /// </summary>
        public bool Create(IOrder order, string data, string fileName, IEditSession editSession)
        {
            var externalDictionary = ExternalDataConverter.ConvertToExternal(data, fileName);
            var success = externalDictionary.All(x => SendCommand(() =>
                editSession.AddOrderExternalData(x.Key, new ExternalDataItem(x.Value, true), order)));
            if (success)
                logger.Debug("Order external data successfully created");
            else
                logger.Error("Error occured while saving order external data");
            return success;
        }

        /// <summary>
        /// If no entry exists at index 1, the key list is empty, and All over an empty list returns
        /// true.
        /// </summary>
        public bool Delete(IOrder order, string fileName, IEditSession editSession)
        {
            var keys = GetKeyList(order, fileName);
            var success = keys.All(x => SendCommand(() => editSession.DeleteOrderExternalData(x, order)));
            if (success)
                logger.Debug("Order external data successfully deleted");
            else
                logger.Error("Error occured while deleting order external data");
            return success;
        }

        /// <summary>
        /// Delete runs first. If it fails, Create is skipped and the old entries may be partly
        /// removed.
        /// </summary>
        public bool Update(IOrder order, string data, string fileName, IEditSession editSession)
        {
            var success = Delete(order, fileName, editSession) && Create(order, data, fileName, editSession);
            if (success)
                logger.Debug("Order external data successfully updated");
            else
                logger.Error("Error occured while updating order external data");
            return success;
        }

        public string Get(IOrder order, string fileName)
        {
            var keys = GetKeyList(order, fileName);
            // ToDictionary throws on a duplicate key. Unlike the key lookup, nothing here catches
            // exceptions.
            var data = keys.Select(x => new KeyValuePair<string, string>(x, order.TryGetOrderExternalDataByKey(x)))
                .ToDictionary(x => x.Key, x => x.Value);
            return ExternalDataConverter.ConvertToInternal(data, fileName);
        }

        /// <summary>
        /// The key list is derived from the value stored under the index-1 key. When that value is
        /// missing or empty, no keys are returned.
        /// </summary>
        private List<string> GetKeyList(IOrder order, string fileName)
        {
            var firstKey = ExternalDataConverter.BuildKey(fileName, 1);
            string data = null;
            try
            {
                data = order.TryGetOrderExternalDataByKey(firstKey);
            }
            catch (InvalidOperationException ex)
            {
                logger.Warn(ex);
            }

            if (!string.IsNullOrEmpty(data)) return ExternalDataConverter.GenerateKeyList(data, fileName);
            return new List<string>();
        }

        private bool SendCommand(Action command)
        {
            try
            {
                command.Invoke();
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }
    }
}
