/*
 * Three filter choices; All is 0 and therefore the default value.
 */
namespace Entities.Enums
{
    public enum StopListFilterTypes
    {
        All,
        Active,
        Stop
    }
}
