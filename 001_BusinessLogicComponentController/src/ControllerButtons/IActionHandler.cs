/*
 * A single parameterless action that a handler carries out when invoked.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
  public interface IActionHandler
  {
    void Action();
  }
}
