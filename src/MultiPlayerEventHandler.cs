namespace lanvarex
{
/// <summary>
/// Standard sender-plus-args signature used for raising multiplayer events.
/// </summary>
public delegate void MultiPlayerEventHandler(object sender, MultiPlayerEventArgs e);

}
