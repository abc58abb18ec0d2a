namespace LoadingStatus.UI.DataTypes;

/// <summary>
/// Один шаг загрузки в списке статусов: задача, её статус, цвет строки и сообщения об ошибках
/// (по нажатию на строку с сообщениями открывается окно ошибок).
/// </summary>
public interface ILoadingComponent
{
    string Title { get; }

    string Status { get; }

    string Color { get; }

    string[] Messages { get; }
}
