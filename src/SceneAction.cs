/*
 * Three scene operations (set, load and unload a game scene) valued zero to two.
 */
namespace lanvarex
{
	public enum SceneAction
	{
		SetGameScene,
		LoadGameScene,
		UnloadGameScene
	}
}
