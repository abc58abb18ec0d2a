/*
 * Names the kinds of measured actions, with Unknown as the default, and holds per-type min, max,
 * average, median and count as integers.
 */
namespace ComponentsLightning.PerformanceMeasurement;

public enum PerformanceActionType
{
    Unknown,
    FirstProductInOrder,
    NotFirstProduct,
    AddQR,
    AddQRError,
    Total,
    DeleteSpecGrill,
    DeleteProduct,
    AddComboPart,
    Modificator,
    ChangeSize
}

public struct PerformanceMinMaxAverage
{
    public PerformanceActionType Type;

    public int Min;
    public int Max;
    public int Avg;
    public int Median;
    public int Count;
}
