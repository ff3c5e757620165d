namespace FenveFen
{
    /// <summary>
    /// An ad network behind the ads manager.
    /// </summary>
    public interface IAdProvider
    {
    }
}
