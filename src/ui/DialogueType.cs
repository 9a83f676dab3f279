/*
 * Six dialogue layouts, Small through Invite; Small is zero and hence the default.
 */
namespace lanvarex.ui
{
	public enum DialogueType
	{
		Small,
		Full,
		Loading,
		SceneSelect,
		Tutorial,
		Invite
	}
}
