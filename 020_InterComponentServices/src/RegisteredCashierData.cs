/*
 * Holds a registered cashier's user and credentials exactly as given. The private constructor and
 * private setters leave CreateInstance as the only way to create an instance, and nothing changes
 * either value afterwards.
 */
using Brarovo.Front.Api.Data.Security;

namespace InterComponentServices;

public class RegisteredCashierData
{
    private RegisteredCashierData(IUser registeredCashierUser, ICredentials registeredCashierCredentials)
    {
        this.RegisteredCashierUser = registeredCashierUser;
        this.RegisteredCashierCredentials = registeredCashierCredentials;
    }

    public ICredentials RegisteredCashierCredentials { get; private set; }

    public IUser RegisteredCashierUser { get; private set; }
    
    public static RegisteredCashierData CreateInstance(IUser registeredCashierUser,
        ICredentials registeredCashierCredentials)
    {
        return new(registeredCashierUser, registeredCashierCredentials);
    }
}
