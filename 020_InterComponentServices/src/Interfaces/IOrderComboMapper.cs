/*
 * Declares conversion of order combos into combo DTOs, either one combo or a read-only list of
 * them.
 */
namespace InterComponentServices.Interfaces
{
  using System.Collections.Generic;

  using Brarovo.Front.Api.Data.Orders;

  using InterComponentContracts.Dto.Combo;

  public interface IOrderComboMapper
  {
    OrderComboDto MapToDto(IOrderCombo ax);

    List<OrderComboDto> MapToDto(IReadOnlyList<IOrderCombo> combosList);
  }
}
