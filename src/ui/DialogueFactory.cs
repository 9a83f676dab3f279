/*
 * Builds a dialogue GameObject from a DialogueRequest. The request type picks a prefab from
 * Resources, which is added as a child of the alert menu, or of the object tagged Tutorial for
 * tutorials. The DialogueBase component on the new object then receives the type, the uiManager
 * and the primary action and params. For types other than scene-select and loading, the text
 * fields are copied, and which labels are null decides how many buttons remain.
 */
using lanvarex.utilities;
using UnityEngine;
using System;

namespace lanvarex.ui
{
	public class DialogueFactory
	{
		public DialogueFactory ()
		{
		}

		public static GameObject CreateDialogue(DialogueRequest dialogueRequest, MenuBase alertMenu, UIManager uiManager)
		{
			GameObject dialoguePrefab;
			GameObject dialogueRequestObject;
			DialogueType type = dialogueRequest.Type;
			switch (type)
			{
                case DialogueType.Loading:
                    dialoguePrefab = Resources.Load ("Dialogue_Loading_Prefab") as GameObject;
                    dialogueRequestObject = NGUITools.AddChild (alertMenu.gameObject, dialoguePrefab);
                    break;
                case DialogueType.Full:
                    dialoguePrefab = Resources.Load ("Dialogue_Full_Prefab") as GameObject;
                    dialogueRequestObject = NGUITools.AddChild (alertMenu.gameObject, dialoguePrefab);
                    break;
                case DialogueType.Small:
                    dialoguePrefab = Resources.Load ("Dialogue_Small_Prefab") as GameObject;
                    dialogueRequestObject = NGUITools.AddChild (alertMenu.gameObject, dialoguePrefab);
                    break;
                case DialogueType.SceneSelect:
                    dialoguePrefab = Resources.Load ("Dialogue_Scene_Prefab") as GameObject;
                    dialogueRequestObject = NGUITools.AddChild (alertMenu.gameObject, dialoguePrefab);
					// Opening scene select hides the main menu and shows the ticker panel if it is
					// inactive; both objects must exist in the scene for these calls.
					MainMenu mainMenu = GameObject.FindObjectOfType<MainMenu> ();
					mainMenu.Hide ();

					TickerPanel tickerPanel = GameObject.FindObjectOfType<TickerPanel> ();
					if (!tickerPanel.isActiveAndEnabled) {
						tickerPanel.Show ();
					}
                    break;
				case DialogueType.Tutorial:
					dialoguePrefab = Resources.Load ("Dialogue_Tutorial_Prefab") as GameObject;
					GameObject tutorialPanelParent = GameObject.FindGameObjectWithTag ("Tutorial");
					dialogueRequestObject = NGUITools.AddChild (tutorialPanelParent, dialoguePrefab);
					// Tutorial dialogues are parented to the tagged object rather than the alert
					// menu and placed at a fixed local offset from it.
					dialogueRequestObject.transform.localPosition = new Vector3 (-47, 175, 0);
                    break;
                // Any type without its own case falls back to the small prefab under the alert
                // menu.
                default:	
                    dialoguePrefab = Resources.Load ("Dialogue_Small_Prefab") as GameObject;
                    dialogueRequestObject = NGUITools.AddChild (alertMenu.gameObject, dialoguePrefab);
                    break;
			}
			// The prefab must carry a DialogueBase or a subclass such as SceneSelectBase. The
			// primary pair is set for every type, so a scene-select dialogue has its
			// StartGameParams before its Start reads them.
			DialogueBase popup = dialogueRequestObject.GetComponent<DialogueBase> ();
			popup.Type = dialogueRequest.Type;
			popup.uiManager = uiManager;
			popup.primaryAction = dialogueRequest.PrimaryAction;
			popup.primaryParams = dialogueRequest.PrimaryParams;
            // Scene-select and loading prefabs get no title, summary or button labels here.
            if(dialogueRequest.Type != DialogueType.SceneSelect &&  dialogueRequest.Type != DialogueType.Loading)
            {
                popup.title.text = dialogueRequest.Title;
                popup.summary.text = dialogueRequest.Summary;
                popup.primaryLabel.text = dialogueRequest.PrimaryLabel;

                if(dialogueRequest.Type == DialogueType.Loading)
                {
                    popup.NoButtons();

                } else if (dialogueRequest.SecondaryLabel == null)
                {
                    // With no secondary label, both buttons are removed if the primary label is
                    // also null; otherwise only the secondary button is removed.
                    if (dialogueRequest.PrimaryLabel == null)
                    {
                        popup.NoButtons();

                    }
                    else
                    {
                        popup.SingleButton();
                    }
                }
                else
                {
                    // A non-null secondary label keeps both buttons and wires the second action
                    // and params.
                    popup.secondaryLabel.text = dialogueRequest.SecondaryLabel;
                    popup.secondaryAction = dialogueRequest.SecondaryAction;
                    popup.secondaryParams = dialogueRequest.SecondaryParams;
                }
            }
			return dialogueRequestObject;
		}
	}
}
