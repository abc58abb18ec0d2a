namespace Brarovo.Front.Api.TordeNo.Common
{
    /// <summary>
    /// Именованные объекты межпроцессного обмена.
    /// </summary>
    public enum NamedObjects
    {
        /// <summary>Семафор пустого почтового ящика</summary>
        EmptySemaphore = 0,
        /// <summary>Семафор заполненного почтового ящика</summary>
        FullSemaphore = 1,
        /// <summary>Отображаемый в память файл</summary>
        MemoryMappedFile = 2,
    }
}
