/*
 * Carries a sound setting string as parameters for a settings action.
 */
using lanvarex;
public class SettingsActionParams : ActionParamsBase
{
    public SettingsActionParams() { }
    public string SoundState { get; set; }
}
