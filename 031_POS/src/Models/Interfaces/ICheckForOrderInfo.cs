namespace POS.Models.Interfaces;

/// <summary>
/// Чек машины на экране авто-раздачи.
/// </summary>
public interface ICheckForOrderInfo
{
        bool IsSelect { get; set; }
        string Number { get; set; }
        string Title { get; set; }
        bool IsShowCarPhoto { get; set; }
        ICheckPositionInfo[] Positions { get; set; }
        string CarPhoto { get; set; }
}
