// Stand-in for the iOS billing plugin's product type: nothing is sold here, so no product is ever loaded.
public class StoreKitProduct
{
}
