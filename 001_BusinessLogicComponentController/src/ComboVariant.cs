/*
 * Holds plain data for one combo variant. Each instance gets a new Guid Id, and every list and
 * string property starts empty rather than null, so it can be filled without null checks.
 */
using System;
using System.Collections.Generic;

namespace BusinessLogicComponent.Controller
{
  public class ComboVariant
  {
    public Guid Id { get; set; } = Guid.NewGuid();

    public int PriceDifference { get; set; }

    public List<int> ComboChoices { get; set; } = new List<int>();

    public List<StepType> ComboSteps { get; set; } = new List<StepType>();

    public string ComboCode { get; set; } = string.Empty;

    public string ComboSize { get; set; } = string.Empty;

    public List<string[]> ForbiddenModifiers { get; set; } = new List<string[]>();
  }
}
