/*
 * Enumerates fiscalization kinds: None, Card, Sbp and Cash.
 */
namespace BusinessLogicComponent.Controller
{
  public enum FiscalizationType
  {
    None,
    Card,
    Sbp,
    Cash
  }
}
