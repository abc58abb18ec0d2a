/*
 * Kitchen monitor kinds; Undefined is zero, the value of an unset field.
 */
namespace Entities.Enums
{
    public enum KitchenMonitorsType
    {
        Undefined,
        Mfy,
        Drkdes,
        Expo,
        Presenter,
        Miniorb
    }
}
