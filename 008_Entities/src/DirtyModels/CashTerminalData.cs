/*
 * Mutable data holder for a cash terminal's current state: number, section, cashier login,
 * register status, terminal type and capability flags. The string members and the section array
 * start non-null and empty. BackupCashTerminalName starts as null.
 */
using Entities.Enums;

namespace Entities.DirtyModels
{
    public class CashTerminalData
    {
        public string CashNumber { get; set; } = string.Empty;
        public string RestaurantSectionName { get; set; } = string.Empty;
        public string CashierName { get; set; } = string.Empty;
        public bool IsCashierLogged { get; set; }
        public int? CashRegisterStatus { get; set; }
        public string[] HostRestaurantSections { get; set; } = System.Array.Empty<string>();
        public CashTypes CashType { get; set; }
        public bool IsConfigWithCashRegister { get; set; }
        public string BackupCashTerminalName { get; set; }
        public bool IsKdsBalancerAvailable { get; set; }
    }
}
