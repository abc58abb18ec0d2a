// Stand-in for the combo server's client shipped with the cash-register host's API.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Integration.Combo.Common;
using Brarovo.Front.Api.Integration.Combo.Rest.ComboCheckAndPrice;

namespace Brarovo.Front.Api.Integration.Combo
{
    public partial interface IComboSpecificationClient
    {
        IReadOnlyList<ComboSpecification> GetCombos();

        /// <summary>
        /// Checks the chosen lines against the combo and returns the combo's price.
        /// </summary>
        decimal CheckComboRequest(Guid sourceActionId, string comboSize, List<ComboGroupInfo> groups);
    }

    /// <summary>
    /// The client of the combo server at the URL. Here the combo server is the host stand-in's
    /// InMemoryComboServer started at that URL (no network).
    /// </summary>
    public sealed class ComboSpecificationClient : IComboSpecificationClient
    {
        private readonly string url;

        public ComboSpecificationClient(string url, string crmId, string password)
        {
            if (string.IsNullOrWhiteSpace(url)) throw new ArgumentException("The combo server URL is empty.", nameof(url));
            this.url = url;
        }

        public IReadOnlyList<ComboSpecification> GetCombos() => Server().Combos;

        public decimal CheckComboRequest(Guid sourceActionId, string comboSize, List<ComboGroupInfo> groups) =>
            Server().CheckAndPrice(sourceActionId, comboSize, groups);

        private InMemoryComboServer Server() =>
            InMemoryComboServer.At(url) ?? throw new ExternalOperationFailedException($"Combo server {url} does not answer.");
    }
}
