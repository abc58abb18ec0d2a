/*
 * Calls the photo service with HTTP GET and turns each response into a CommandResult. A success
 * status becomes Ok, with the photo bytes as Base64 text for GetPhoto. A 500 status becomes a
 * PhotoserviceUnavailable error. Any other failure status becomes a PhotoNotFound error carrying
 * the response body. ModelComponent blocks on these calls and serializes the results.
 */
using InterComponentContracts.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace ModelComponent
{
    public class PhotoServiceApiClient
    {
        private readonly HttpClient httpClient;

        public PhotoServiceApiClient(Uri baseUrl)
        {
            // A single client is reused for every call, and the relative URIs below are resolved
            // against the base address.
            httpClient = new HttpClient() { BaseAddress = baseUrl };
            // Calls longer than 10 seconds throw, and ProcessPhoto reports that as a
            // PhotoserviceUnavailable error.
            httpClient.Timeout = TimeSpan.FromSeconds(10);
        }

        public async Task<CommandResult> TakePhotoAsync(string orderGuid, string cameraName)
        {
            // The camera name comes from the plugin settings and is passed as a query parameter.
            string uri = "/Photo/TakePhoto?orderGuid=" + orderGuid + "&cameraName=" + cameraName;
            var response = await httpClient.GetAsync(uri);
            return await GetResultAsync(PhotoServiceConstants.TakePhotoCommandName, response);
        }

        public async Task<CommandResult> GetPhotoAsync(string orderGuid)
        {
            string uri = "/Photo/GetPhoto?orderGuid=" + orderGuid;
            var response = await httpClient.GetAsync(uri);
            // GetPhoto uses its own response handler because a success must also return the body.
            return await GetPhotoResultAsync(response);
        }

        public async Task<CommandResult> DeletePhotoAsync(string orderGuid)
        {
            string uri = "/Photo/DeletePhoto?orderGuid=" + orderGuid;
            var response = await httpClient.GetAsync(uri);
            return await GetResultAsync(PhotoServiceConstants.DeletePhotoCommandName, response);
        }

        private async Task<CommandResult> GetPhotoResultAsync(HttpResponseMessage response)
        {
            CommandResult cr = new CommandResult(PhotoServiceConstants.GetPhotoCommandName);
            if (response.IsSuccessStatusCode)
            {
                var data = await response.Content.ReadAsByteArrayAsync();
                // The photo bytes are passed to Ok as Base64 text so the result can travel as XML.
                cr.Ok(Convert.ToBase64String(data));
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                // A 500 response hides the body; other failures pass the body on as a PhotoNotFound
                // error.
                cr.Error("Uexpected error");
                cr.ErrorCode = CommandResultErrorCodes.PhotoserviceUnavailable;
            }
            else
            {
                var content = await response.Content.ReadAsStringAsync();
                cr.Error(content);
                cr.ErrorCode = CommandResultErrorCodes.PhotoNotFound;
            }
            return cr;
        }

        private async Task<CommandResult> GetResultAsync(string funcName, HttpResponseMessage response)
        {
            CommandResult cr = new CommandResult(funcName);
            if (response.IsSuccessStatusCode)
            {
                // TakePhoto and DeletePhoto need only the status, so a success carries no value.
                cr.Ok();
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                cr.Error("Uexpected error");
                cr.ErrorCode = CommandResultErrorCodes.PhotoserviceUnavailable;
            }
            else
            {
                // The service's error text becomes the error message seen by the caller.
                var content = await response.Content.ReadAsStringAsync();
                cr.Error(content);
                cr.ErrorCode = CommandResultErrorCodes.PhotoNotFound;
            }
            return cr;
        }
    }
}
