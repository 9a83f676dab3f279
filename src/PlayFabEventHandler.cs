namespace lanvarex
{
/// <summary>
/// Standard sender-plus-args signature used for raising PlayFabEvent results.
/// </summary>
public delegate void PlayFabEventHandler(object sender, PlayFabEventArgs e);

}
