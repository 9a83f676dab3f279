/*
 * Carries the SceneName that SceneDirector's SetGameScene maps to a scene.
 */
namespace lanvarex
{
	public class SceneParams : ActionParamsBase
	{
		
		public SceneParams()
		{
			
		}
		
		public SceneName SceneName { get; set; }
	}
}
