/*
 * Describes a named group of child modifiers with minimum and maximum amounts, compared and hashed
 * by its name, bounds and parts list in one shared order.
 */
using System.Collections.Generic;

namespace InterComponentContracts.Dto.Order
{
	public sealed record GroupModifierDto
	{
		public string Name { get; init; }
		public int MinimumAmount { get; init; }
		public int MaximumAmount { get; init; }
		public List<ChildModifierBaseDto> Parts { get; init; } = new List<ChildModifierBaseDto>();

		/// <summary>
		/// True for the same reference, or when the name, both bounds and the parts list all match.
		/// </summary>
		public bool Equals(GroupModifierDto other)
		{
			return other != null
			       && (ReferenceEquals(this, other)
			       || Name == other.Name
			       && MinimumAmount == other.MinimumAmount
			       && MaximumAmount == other.MaximumAmount
			       && Parts.ListSequenceEqual(other.Parts));
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = Name != null ? Name.GetHashCode() : 0;
				hashCode = (hashCode * 397) ^ MinimumAmount;
				hashCode = (hashCode * 397) ^ MaximumAmount;
				hashCode = (hashCode * 397) ^ Parts.GetListHashCode();
				return hashCode;
			}
		}
	}
}
