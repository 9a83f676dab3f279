/*
 * Two customization purchase kinds: CustomizeBags is zero and CustomBoard is one.
 */
namespace lanvarex.ui
{
	public enum CustomizePurchaseType
	{
		CustomizeBags,
		CustomBoard
	}
}
