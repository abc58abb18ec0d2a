/*
 * An order-combo record with value equality. Equals checks every property and compares the tuple
 * list through ListSequenceEqual. GetHashCode folds the same properties together, and ToString
 * prints them in record style. Any property added here must go into Equals, GetHashCode and
 * PrintMembers alike.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace InterComponentContracts.Dto.Combo
{
    public sealed record OrderComboDto
    {
        public Guid Id { get; init; }

        public Guid SourceActionId { get; init; }

        public Guid ProgramId { get; init; }

        public string Name { get; init; }

        public int Amount { get; init; }

        public int Price { get; init; }

        /// <summary>
        /// Starts as an empty list, since Equals and GetHashCode call extension methods on it
        /// directly.
        /// </summary>
        public List<(string id, string itemName)> OrderRootItemsByGroups { get; init; } = new();

        public string Size { get; init; }

        public bool Equals(OrderComboDto other)
        {
            if(other == null)
            {
                return false;
            }

            // && binds tighter than ||, so the same instance short-circuits before the property
            // comparison runs.
            return ReferenceEquals(this, other) ||
                Id == other.Id && SourceActionId == other.SourceActionId && ProgramId == other.ProgramId && Name == other.Name && Amount == other.Amount && Price == other.Price && OrderRootItemsByGroups.ListSequenceEqual(other.OrderRootItemsByGroups) && Size == other.Size;
        }

        public override int GetHashCode()
        {
            // Each step multiplies the running hash by 397 and xors in the next member, so the
            // member order affects the result; a null Name contributes 0.
            int num = ((((((Id.GetHashCode() * 397 ^ SourceActionId.GetHashCode()) * 397 ^ ProgramId.GetHashCode()) * 397 ^ ((Name != null) ? Name.GetHashCode() : 0)) * 397 ^ Amount) * 397 ^ Price) * 397 ^ OrderRootItemsByGroups.GetListHashCode()) * 397;
            string size = Size;

            return num ^ ((size != null) ? size.GetHashCode() : 0);
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("OrderComboDto");
            stringBuilder.Append(" { ");
            // PrintMembers always returns true, giving output like "OrderComboDto { Id = ..., Size
            // = L }".
            if(PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        private bool PrintMembers(StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
            // instead of overflowing on deeply nested printing.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("Id = ");
            builder.Append(Id.ToString());
            builder.Append(", SourceActionId = ");
            builder.Append(SourceActionId.ToString());
            builder.Append(", ProgramId = ");
            builder.Append(ProgramId.ToString());
            builder.Append(", Name = ");
            builder.Append((object)Name);
            builder.Append(", Amount = ");
            builder.Append(Amount.ToString());
            builder.Append(", Price = ");
            builder.Append(Price.ToString());
            builder.Append(", OrderRootItemsByGroups = ");
            // Appending the list as an object writes its type name, not its items.
            builder.Append((object)OrderRootItemsByGroups);
            builder.Append(", Size = ");
            builder.Append((object)Size);

            return true;
        }
    }
}
