/*
 * Tells CustomizePanel which kind of purchase completed and the product it names.
 */
namespace lanvarex.ui
{
    public class CustomizePurchaseValue
    {
        public CustomizePurchaseType PurchaseItem { get; set; }
        public string ProductName { get; set; }
    }
}
