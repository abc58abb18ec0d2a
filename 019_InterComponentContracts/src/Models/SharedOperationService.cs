using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentContracts.Models
{
	/// <summary>
	///     Реализация сервиса для плагина внутри одного процесса
	///     Общий код для процессов всех плагинов, которые работают в одном процессе
	/// </summary>
    public sealed class SharedOperationService
	{
        ///<summary> Связь между плагином и IFront.Api</summary>
		public IOperationService BadOperationService { get; set; }
	}
}
