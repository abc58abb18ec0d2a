namespace Integration.AdvPlugin.Common
{
    /// <summary>
    /// A reply of the adv plugin's operations, as AdvService returns it.
    /// </summary>
    public interface IAdvResult
    {
    }
}
