/*
 * A popup dialogue with up to two buttons, each paired with an action object and a GameStateParams
 * value that its creator fills in. A click passes the matching pair to uiManager.PerformAction and
 * then calls uiManager.DialogueRequest(null). The two scene buttons instead write a scene into
 * primaryParams, treated as StartGameParams, and run the primary action. SingleButton and
 * NoButtons destroy button objects to shrink the layout, and UpdateUIValue writes connection or
 * loading messages into an optional alert label.
 */
using ExitGames.Client.Photon;
using System;
using lanvarex.utilities;
using lanvarex.player;
using lanvarex.input;
using lanvarex.communication;
using UnityEngine;

namespace lanvarex.ui
{
	public class DialogueBase : MenuBase
	{
		public UILabel 			title;
		public UILabel 			summary;
		public MenuButton		primaryButton;
		public UILabel			primaryLabel;
		/// <summary>
		/// Passed to uiManager.PerformAction when the primary button is clicked; a null value makes
		/// the click only close the dialogue.
		/// </summary>
		public object			primaryAction;
		public GameStateParams	primaryParams;
		public MenuButton		secondaryButton;
		public UILabel			secondaryLabel;
		public object			secondaryAction;
		public GameStateParams 	secondaryParams;
		public DialogueType		Type;
		public UILabel 			alertLabel;

		public DialogueBase()
		{
		}

		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
		public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
		{
			switch(buttonId)
			{
				case MenuButtonId.Dialogue_Primary:
					Debug.Log("[ralriro] primary action: " + primaryAction );
					if(primaryAction != null)
					{
						uiManager.PerformAction(primaryAction, primaryParams);
					}
					break;
				case MenuButtonId.Dialogue_Secondary:
					Debug.Log("[ralriro] secondary action: " + secondaryAction );
					if(secondaryAction != null)
					{
						uiManager.PerformAction(secondaryAction, secondaryParams);
					}
					break;
                case MenuButtonId.Scene_BackyardBBQ:
                    // Reuses the primary action with the shared params object and changes only its
                    // Scene field, so these buttons need primaryParams to be a StartGameParams.
                    StartGameParams backyardBBQGameParams = primaryParams as StartGameParams;
                    backyardBBQGameParams.Scene = SceneName.BackyardBBQ;
                    primaryParams = backyardBBQGameParams;
                    uiManager.PerformAction(primaryAction, primaryParams);
                    break;
                case MenuButtonId.Scene_TailGate:
                    StartGameParams tailGateGameParams = primaryParams as StartGameParams;
                    tailGateGameParams.Scene = SceneName.TailGate;
                    primaryParams = tailGateGameParams;
                    uiManager.PerformAction(primaryAction, primaryParams);
                    break;
            }
            // Runs after every button id, including ids with no case, so any click on this
            // dialogue ends with a null dialogue request.
            uiManager.DialogueRequest(null);
		}
		public void SingleButton()
		{
			// Removes the second button when the dialogue needs only one.
			Destroy(secondaryButton.gameObject);
		}

		public void NoButtons()
		{
			Destroy(primaryButton.gameObject);
			Destroy(secondaryButton.gameObject);
		}
		public override void UpdateUIValue<T>(UIValue<T> uiValue)
		{
			switch (uiValue.Type)
			{
				case UIValueType.ConnectionAlert:
					// The alert label is optional in the prefab, so messages are dropped when it
					// is absent.
					if (alertLabel != null)
					{
						UIValue<MessageValue> stringValue = uiValue as UIValue<MessageValue>;
						alertLabel.text = stringValue.Value.Message;
					}
					break;
				case UIValueType.LoadingMessage:
					if (alertLabel != null)
					{
						UIValue<MessageValue> stringValue = uiValue as UIValue<MessageValue>;
						alertLabel.text = stringValue.Value.Message;
					}
					break;
			}
		}
	}
}
