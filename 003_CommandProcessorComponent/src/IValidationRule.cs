/*
 * Contract for a single check run against a set of credentials.
 */
using Brarovo.Front.Api.Data.Security;

namespace CommandProcessorComponent
{
    public interface IValidationRule
    {
        void Validate(ICredentials credentials);
    }
}
