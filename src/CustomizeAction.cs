/// <summary>
/// Actions the CustomizeManager performs; global like the manager and its params.
/// </summary>
public enum CustomizeAction
{
	RetrieveCustomization,
	StoreCustomization,
	SetBagColors
}
