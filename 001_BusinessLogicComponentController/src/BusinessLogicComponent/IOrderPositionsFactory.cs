/*
 * Builds an OrderPositions object from an InternalOrder through a single Create call.
 */
using BusinessLogicComponent.Controller;

namespace BusinessLogicComponent
{
  public interface IOrderPositionsFactory
  {
    OrderPositions Create(InternalOrder internalOrder);
  }
}
