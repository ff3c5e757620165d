namespace FenveFen.IAP
{
    /// <summary>
    /// A store product handed to purchase callbacks.
    /// </summary>
    public class ProductProperties
    {
    }
}
