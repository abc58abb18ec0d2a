/*
 * Represents one order line as an immutable record with its modifier groups, properties, size and
 * result sum. Equality and hashing cover every member, including Id and Deleted, so two lines with
 * the same contents but different Ids, or one deleted and one not, are unequal.
 */
using System;
using System.Collections.Generic;

namespace InterComponentContracts.Dto.Order
{
	public sealed record ItemDto
	{
		public Guid Id { get; init; }
		public string Article { get; init; }
		public int Amount { get; init; }
		public string Name { get; init; }
		public int FastCode { get; init; }
		public int Cost { get; init; }
		public string Comment { get; init; }
		public bool Deleted { get; init; }
		/// <summary>
		/// This list and Properties both default to empty, so an instance built without them still
		/// has lists to compare and hash.
		/// </summary>
		public List<GroupModifierDto> PartGroups { get; init; } = new List<GroupModifierDto>();
		public string Size { get; init; }
		public List<PropertyDto> Properties { get; init; } = new List<PropertyDto>();
		public int ResultSum { get; init; }

		public bool Equals(ItemDto other)
		{
			return other != null
			       && (ReferenceEquals(this, other)
			       || Id == other.Id
			       && Article == other.Article
			       && Amount == other.Amount
			       && Name == other.Name
			       && FastCode == other.FastCode
			       && Cost == other.Cost
			       && Comment == other.Comment
			       && Deleted == other.Deleted
			       && PartGroups.ListSequenceEqual(other.PartGroups)
			       && Size == other.Size
			       && Properties.ListSequenceEqual(other.Properties)
			       && ResultSum == other.ResultSum);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Seeds from the Guid's hash, then folds in each member in the same order Equals
				// checks them; null strings add 0, and overflow wraps under unchecked.
				int hashCode = Id.GetHashCode();
				hashCode = (hashCode * 397) ^ (Article != null ? Article.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ Amount;
				hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ FastCode;
				hashCode = (hashCode * 397) ^ Cost;
				hashCode = (hashCode * 397) ^ (Comment != null ? Comment.GetHashCode() : 0);
				// A bool hashes as 1 for true and 0 for false, so flipping Deleted alone changes
				// the result.
				hashCode = (hashCode * 397) ^ Deleted.GetHashCode();
				hashCode = (hashCode * 397) ^ PartGroups.GetListHashCode();
				hashCode = (hashCode * 397) ^ (Size != null ? Size.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ Properties.GetListHashCode();
				hashCode = (hashCode * 397) ^ ResultSum;
				return hashCode;
			}
		}
	}
}
