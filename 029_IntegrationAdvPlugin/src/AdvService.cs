/*
 * Sends order-related requests to an external plugin operation and turns each reply into a result
 * object. Every public method serializes a request DTO to JSON and hands it to Call, together with
 * a prebuilt error result. Call logs the request, invokes the external operation, and on any
 * exception returns that error result. Otherwise it picks a parser by the error result's runtime
 * type. The parsers fall back to error results built from the localized strings supplied to the
 * constructor.
 */
using System;

using Newtonsoft.Json;
using NLog;

using Brarovo.Front.Api;

using Integration.AdvPlugin.Common;

namespace Integration.AdvPlugin
{
    public partial class AdvService
    {
        private const string ServiceName = "Brarovo.Front.Api.AdvPlugin";

        /// <summary>
        /// Field initializers run before the constructor body, so PluginContext.Operations is read
        /// once per instance, at construction.
        /// </summary>
        private readonly IOperationService operationService = PluginContext.Operations;

        private readonly string qrCodeLocalizedError;
        private readonly string unexpectedErrorMessage;
        /// <summary>
        /// The remote error text is searched for this substring, and a match swaps in
        /// qrCodeLocalizedError.
        /// </summary>
        private readonly string advQrCodePrefixError;

        private readonly ILogger log;
        private readonly int pluginModuleId;

        /// <summary>
        /// All strings must be non-null, and the two error strings must not be whitespace.
        /// unexpectedErrorMessage may be empty, and pluginModuleId may be zero but not negative.
        /// </summary>
        public AdvService(ILogger log, string advPrefixError, int pluginModuleId, string qrCodeLocalizedError, string unexpectedErrorMessage)
        {
            if (log == null)
                throw new ArgumentNullException(nameof(log));

            if (advPrefixError == null)
                throw new ArgumentNullException(nameof(advPrefixError));

            if (qrCodeLocalizedError == null)
                throw new ArgumentNullException(nameof(qrCodeLocalizedError));

            this.log = log ?? throw new ArgumentNullException(nameof(log));

            if (string.IsNullOrWhiteSpace(advPrefixError))
                throw new ArgumentException(@"Value cannot be null or whitespace.", nameof(advPrefixError));
            advQrCodePrefixError = advPrefixError;

            if (pluginModuleId < 0)
                throw new ArgumentOutOfRangeException(nameof(pluginModuleId));
            if (string.IsNullOrWhiteSpace(qrCodeLocalizedError))
                throw new ArgumentException(@"Value cannot be null or whitespace.", nameof(qrCodeLocalizedError));
            this.pluginModuleId = pluginModuleId;
            this.qrCodeLocalizedError = qrCodeLocalizedError;
            this.unexpectedErrorMessage = unexpectedErrorMessage ?? throw new ArgumentNullException(nameof(unexpectedErrorMessage));
        }

        public AdvResult ScanQr(Guid orderId, string qrCode)
        {
            var serializedObject = JsonConvert.SerializeObject(new ScanQrRequest{OrderId = orderId, Qr = qrCode});

            return Call(orderId, qrCode, "ScanQr", serializedObject, AdvErrorResult());
        }

        public AdvResult AddItems(Guid orderId, string qrCode, Guid[] items)
        {
            var serializedObject = JsonConvert.SerializeObject(new AddProductsRequest{OrderId = orderId, Qr = qrCode, OrderItems = items});

            return Call(orderId, qrCode, "AddItems", serializedObject, AdvErrorResult());
        }

        public AdvResult DeleteQr(Guid orderId, string qrCode)
        {
            var serializedObject = JsonConvert.SerializeObject(new DeleteQrRequest{OrderId = orderId, Qr = qrCode});

            return Call(orderId, qrCode, "DeleteQr", serializedObject, AdvErrorResult());
        }

        /// <summary>
        /// errorResult is both the fallback returned on failure and the selector of the parser used
        /// for the reply.
        /// </summary>
        private T Call<T>(Guid orderId, string qrCode, string operationName, string serializedObject, T errorResult) where T : IAdvResult
        {
            log.Info("{0} request sent: {1}", operationName, serializedObject);

            string responseString;
            try
            {
                responseString = operationService.CallExternalOperation<string, string>(pluginModuleId, ServiceName, operationName, serializedObject);
            }
            catch (Exception ex)
            {
                log.Warn(ex);
                // Exceptions from the external call are logged and swallowed, so the caller gets
                // errorResult instead.
                return errorResult;
            }

            // A null or empty reply still goes to the parser, whose catch or null check turns it
            // into an error result.
            if (!string.IsNullOrEmpty(responseString))
            {
                log.Info("{0} response received: {1}", operationName, responseString);
            }

            // The double cast through IAdvResult is needed because C# cannot convert a concrete
            // class straight to the type parameter T.
            switch (errorResult)
            {
                case AdvResult _:
                    return (T) (IAdvResult) GetAdvResult(orderId, qrCode, responseString, operationName);

                case ApplyLoyaltyPointsResponse _:
                    return (T) (IAdvResult) GetApplyLoyaltyPointsResult(orderId, qrCode, responseString, operationName);

                default:
                    // Any other IAdvResult type throws here, outside the try, so the exception
                    // reaches the caller.
                    throw new ArgumentException(nameof(AdvService) + " " + nameof(Call) + ": unknown response type");
            }
        }

        /// <summary>
        /// A new instance is built on each call, so no caller shares a mutable error object.
        /// </summary>
        private AdvResult AdvErrorResult()
        {
            return new AdvResult
                   {
                       Result = false,
                       ErrorMessage = unexpectedErrorMessage
                   };
        }

        /// <summary>
        /// A parsed reply is returned unchanged whatever its Code. Only parse failures and a null
        /// result become the error result.
        /// </summary>
        private ApplyLoyaltyPointsResponse GetApplyLoyaltyPointsResult(Guid orderId, string qrCode, string responseString, string operationName)
        {
            ApplyLoyaltyPointsResponse resp;
            try
            {
                resp = JsonConvert.DeserializeObject<ApplyLoyaltyPointsResponse>(responseString);
            }
            catch (Exception ex)
            {
                log.Warn(ex);
                return ApplyLoyaltyPointsErrorResult();
            }

            if (resp == null)
            {
                log.Info("{0} failed, wrong response, orderId: {1}, qr: {2}", operationName, orderId, qrCode);
                return ApplyLoyaltyPointsErrorResult();
            }

            return resp;
        }

        private AdvResult GetAdvResult(Guid orderId, string qrCode, string responseString, string operationName)
        {
            AdvResponse resp;
            try
            {
                resp = JsonConvert.DeserializeObject<AdvResponse>(responseString);
            }
            catch (Exception ex)
            {
                log.Warn(ex);
                return AdvErrorResult();
            }

            if (resp == null)
            {
                log.Info("{0} failed, wrong response, orderId: {1}, qr: {2}", operationName, orderId, qrCode);
                return AdvErrorResult();
            }

            // Example: with prefix "QR_", localized text "Invalid code." and qrCode "ABC", a
            // failed reply with Error "QR_BAD" gives ErrorMessage "Invalid code. QR Code: ABC".
            if (!resp.Success)
            {
                log.Info("{0} failed, orderId: {1}, qr: {2}, error message: {3}", operationName, orderId, qrCode, resp.Error);
                // JSON can set Error to null despite the initializer, and Contains would then
                // throw. Without a prefix match, the raw error falls through below.
                if (resp.Error != null && TryGetInternalError(resp, qrCode, out string internalError))
                    return new AdvResult()
                    {
                        Result = resp.Success,
                        ErrorMessage = internalError
                    };
            }

            return new AdvResult
                   {
                       Result = resp.Success,
                       ErrorMessage = resp.Error,
                   };
        }

        private bool TryGetInternalError(AdvResponse response, string qrCode, out string internalError)
        {
            // string.Contains(string) is ordinal and case-sensitive.
            internalError = response != null && response.Error.Contains(advQrCodePrefixError) ? $"{qrCodeLocalizedError} QR Code: {qrCode}" : string.Empty;

            // A match always yields non-empty text because the constructor rejects a whitespace
            // qrCodeLocalizedError.
            return !string.IsNullOrEmpty(internalError);
        }

        private ApplyLoyaltyPointsResponse ApplyLoyaltyPointsErrorResult()
        {
            // Code "error" with null LoyaltyPointsUsed marks a failed loyalty call.
            return new ApplyLoyaltyPointsResponse {Code = @"error", Description = "", LoyaltyPointsUsed = null};
        }

        public ApplyLoyaltyPointsResponse ApplyLoyaltyPoints(Guid orderId, bool useLoyaltyPoints)
        {
            var serializedObject = JsonConvert.SerializeObject(new ApplyLoyaltyPointsRequest {orderId = orderId, useLoyaltyPoints = useLoyaltyPoints});

            // The loyalty request has no QR code, so an empty one is passed; it only appears in
            // log lines.
            return Call(orderId, "", @"ApplyLoyaltyPoints", serializedObject, ApplyLoyaltyPointsErrorResult());
        }
    }
}
