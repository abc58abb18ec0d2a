/*
 * Three screen modes: order only, photo only, or both together.
 */
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Models
{
    public enum DriveThruScreenState
    {
        Order,
        Photo,
        OrderAndPhoto
    }
}
