/*
 * Describes one step slot of a combo variant. MatchWithItem sets IsMatched and MatchingItemId
 * together, and nothing in the class clears them afterwards.
 */
using NLog;
using System;

namespace BusinessLogicComponent.Controller
{
  public class ComboStepTemplate
  {
    public Guid Id = Guid.NewGuid();

    public int ComboStep;
    public Guid ComboVariantId;

    public bool IsMatched { get; private set; }

    public Guid? MatchingItemId { get; private set; }

    public bool IsTakenForBuild;

    public int ItemSequenceId;

    /// <summary>
    /// Starts as an empty array rather than null.
    /// </summary>
    public string[] ForbiddenModifiers = new string[] { };

    public void MatchWithItem(Guid itemId)
    {
      IsMatched = true;
      MatchingItemId = itemId;
    }


    public void SetTakenToBuild()
    {
      IsTakenForBuild = true;
    }
  }
}
