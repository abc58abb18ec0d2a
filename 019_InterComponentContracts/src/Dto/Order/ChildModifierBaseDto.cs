/*
 * Holds one child modifier of an order item as an immutable record with value equality over all
 * its members. Equals and GetHashCode read the same ten members in the same order, so equal
 * instances hash alike.
 */
using System.Collections.Generic;

namespace InterComponentContracts.Dto.Order
{
	public sealed record ChildModifierBaseDto
	{
		public string Article { get; init; }
		public int Amount { get; init; }
		public string Name { get; init; }
		public int FastCode { get; init; }
		public int Cost { get; init; }
		public int Price { get; init; }
		public int MinimumAmount { get; init; }
		public int DefaultAmount { get; init; }
		public int MaximumAmount { get; init; }
		/// <summary>
		/// Defaults to an empty list, so an instance whose initializer leaves it out still has a
		/// list to compare and hash.
		/// </summary>
		public List<PropertyDto> Properties { get; init; } = new List<PropertyDto>();

		public bool Equals(ChildModifierBaseDto other)
		{
			// Because && binds tighter than ||, this is true for the same reference or when every
			// member matches; strings compare by value, and a null argument gives false.
			return other != null
			       && (ReferenceEquals(this, other)
			       || Article == other.Article
			       && Amount == other.Amount
			       && Name == other.Name
			       && FastCode == other.FastCode
			       && Cost == other.Cost
			       && Price == other.Price
			       && MinimumAmount == other.MinimumAmount
			       && DefaultAmount == other.DefaultAmount
			       && MaximumAmount == other.MaximumAmount
			       && Properties.ListSequenceEqual(other.Properties));
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = Article != null ? Article.GetHashCode() : 0;
				// Overflow wraps under unchecked; for example, a null Article seeds 0, then 0*397
				// ^ an Amount of 3 gives 3.
				hashCode = (hashCode * 397) ^ Amount;
				hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ FastCode;
				hashCode = (hashCode * 397) ^ Cost;
				hashCode = (hashCode * 397) ^ Price;
				hashCode = (hashCode * 397) ^ MinimumAmount;
				hashCode = (hashCode * 397) ^ DefaultAmount;
				hashCode = (hashCode * 397) ^ MaximumAmount;
				hashCode = (hashCode * 397) ^ Properties.GetListHashCode();
				return hashCode;
			}
		}
	}
}
