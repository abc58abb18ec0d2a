using Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory;

namespace InterComponentContracts.Dto
{
	public class EmployeeTabNumberResult
	{
		public string Surname { get; set; }
		public string Username { get; set; }
		public string IsMealAllowed { get; set; }

		public string Role { get; set; }

		/// <summary>
		/// Табельный номер сотрудника
		/// </summary>
		public string TabNumber { get; set; }

		/// <summary>
		/// История заказов сотрудника успешно загружена признак
		/// </summary>
		public bool IsHistoryOfOrdersLoaded { get; set; }
		   
		/// <summary>
		/// История заказов по табельному номеру
		/// </summary>
		public PastOrderDto[] EmployeeOrders { get; set; }
		
		/// <summary>
		/// Признак того, что текущем ПБО заход по табельному номеру сотрудника
		/// </summary>
		public bool IsCurrentPbo { get; set; }
		
		/// <summary>
		/// Касса куда будет добавляться оплата
		/// </summary>
		public int Tender { get; set; }

		/// <summary>
		/// Сообщение о лимитах 
		/// </summary>
		public string LimitsMessage { get; set; }

		/// <summary>
		/// Shallow copy: EmployeeOrders is the same array in both the original and the copy.
		/// </summary>
		public EmployeeTabNumberResult Clone()
		{
			return new EmployeeTabNumberResult
			{
				Surname = Surname,
				Username = Username,
				IsMealAllowed = IsMealAllowed,
				Role = Role,
				TabNumber = TabNumber,
				IsHistoryOfOrdersLoaded = IsHistoryOfOrdersLoaded,
				EmployeeOrders = EmployeeOrders,
				IsCurrentPbo = IsCurrentPbo,
				Tender = Tender,
				LimitsMessage = LimitsMessage
			};
		}
	}
}
