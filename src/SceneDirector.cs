/*
 * Loads the chosen play scene additively on top of the menu scene and tears it down again.
 * SetGameScene picks the scene name, shows a loading dialogue and hides the main menu, and
 * LoadGameScene must follow it. The sceneLoaded callback then swaps the UI, tells GameManager and
 * makes the new scene active. UnloadGameScene restores the menu UI and switches the banner ad off.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

using lanvarex.ui;

namespace lanvarex
{
	public class SceneDirector : ManagerBase
	{
		private string gameScene;

		private Scene activeGameScene;

		private GameManager gameManager;
		
		private lanvarex.ui.UIManager uiManager;

		public SceneDirector()
		{
			
		}
		
		// Use this for initialization
		void Start ()
		{
			// The callback fires for every scene loaded while subscribed, not only the one
			// LoadGameScene requests.
			SceneManager.sceneLoaded += OnGameSceneLoaded;
		}
		
		void OnDestroy ()
		{
			SceneManager.sceneLoaded -= OnGameSceneLoaded;
		}
		
		// Update is called once per frame
		void Update ()
		{
			
		}
		
		public void Initialize( GameManager gamemanager, lanvarex.ui.UIManager uimanager )
		{
			gameManager = gamemanager;
			uiManager = uimanager;
		}
		
		private void SetGameScene( SceneName scenename )
		{
			Debug.Log( "[ralriro] scene name: " + scenename );
			
			uiManager.DialogueRequest( new DialogueRequest()
			{
				Type = DialogueType.Loading,
				Title = "Loading Scene",
				Summary = "Loading..."
			});
			
			
			
			// Unknown scene names fall back to the backyard scene.
			switch( scenename )
			{
			case SceneName.BackyardBBQ:
				gameScene = "backyard_41_scene";
				break;
				
			case SceneName.TailGate:
				gameScene = "tailgate";
				break;
				
			case SceneName.Beach:
				gameScene = "beach";
				break;
				
			default:
				gameScene = "backyard_41_scene";
				break;
			}
			
			MainMenu mainmenu = UnityEngine.Object.FindObjectOfType<MainMenu>() as MainMenu;
			mainmenu.Hide();
		}
		
		private void LoadGameScene()
		{
			// Any previous play scene is unloaded first, so this code keeps at most one loaded.
			if( activeGameScene.isLoaded )
			{
				UnloadGameScene();
			}
			
			SceneManager.LoadScene( gameScene, LoadSceneMode.Additive );
		}
		
		private void OnGameSceneLoaded( Scene scene, LoadSceneMode mode )
		{
			uiManager.DialogueRequest( null );

			activeGameScene = scene;
			
			uiManager.HideBase();
			
			gameManager.PerformAction( GameState.SceneLoaded );
			
			// Made active so objects created afterwards belong to the play scene rather than the
			// menu scene.
			SceneManager.SetActiveScene( scene );
			
			uiManager.PerformAction( AdsAction.BannerAdOn );
		}
		
		private void UnloadGameScene()
		{
			uiManager.ShowBase();
			
			SceneManager.UnloadScene( activeGameScene );
			uiManager.PerformAction( AdsAction.BannerAdOff );
		}
		
		public override void PerformAction( object action, ActionParamsBase actionParams )
		{
			base.PerformAction( action, actionParams );
			
			PerformAction( (SceneAction)action, (SceneParams)actionParams );
		}
		
		private void PerformAction( SceneAction action, SceneParams actionParams )
		{
			switch( action )
			{
			case SceneAction.SetGameScene:
				SetGameScene( actionParams.SceneName );
				break;
				
			case SceneAction.LoadGameScene:
				LoadGameScene();
				break;
				
			case SceneAction.UnloadGameScene:
				UnloadGameScene();
				break;
			}
		}
		
		public override Type GetActionType()
		{
			return typeof( SceneAction );
		}
	}
}
