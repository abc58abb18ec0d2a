/*
 * Names three steps and Unknown; with default numbering, First is 0 and Unknown is 3.
 */
namespace BusinessLogicComponent.Controller
{
  public enum StepType
  {
    First,
    Second,
    Third,
    Unknown,
  }
}
