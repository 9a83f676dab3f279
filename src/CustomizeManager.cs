/*
 * Saves and reloads the customization sliders and board choice in PlayerPrefs and publishes them
 * to the UI, and holds the two bag colors that BagManager reads when it spawns bags. Actions
 * arrive through the generic PerformAction, which runs the base handling and then casts to the
 * CustomizeAction and CustomizeActionParams types.
 */
using UnityEngine;
using lanvarex.ui;

public class CustomizeManager : lanvarex.ManagerBase
{
    public UIManager uiManager;

    /// <summary>
    /// Static, so one pair is shared across all instances; BagManager reads them when it spawns
    /// bags, so SetBagColors has to run before that.
    /// </summary>
    public static Color Player1BagColor;
    public static Color Player2BagColor;

    void Start()
    {
    }

    public override void PerformAction(object action, lanvarex.ActionParamsBase actionParams)
    {
        base.PerformAction(action, actionParams);
        // An action or params object of any other type makes these casts throw
        // InvalidCastException.
        PerformAction((CustomizeAction)action, (CustomizeActionParams)actionParams);

    }

    void PerformAction(CustomizeAction action, CustomizeActionParams actionParams)
    {
		switch (action)
		{
			case CustomizeAction.StoreCustomization:
				PlayerPrefs.SetFloat("P1ColorSlider", actionParams.Player1Color);
				PlayerPrefs.SetFloat("P2ColorSlider", actionParams.Player2Color);
				PlayerPrefs.SetFloat("P1ShadeSlider", actionParams.Player1Shade);
				PlayerPrefs.SetFloat("P2ShadeSlider", actionParams.Player2Shade);
				PlayerPrefs.SetString("currentSelectedBoard", actionParams.BoardName);
				
				// Writes to disk, then dispatches RetrieveCustomization so the UI shows exactly
				// what was stored.
				PlayerPrefs.Save();
				PerformAction(CustomizeAction.RetrieveCustomization);
				break;

			case CustomizeAction.RetrieveCustomization:
				// Missing keys fall back to 0 for player one's color, 0.636 for the other sliders
				// and PLAIN for the board.
				CustomizeValue customizeValue = new CustomizeValue()
				{
					Player1Color = PlayerPrefs.GetFloat("P1ColorSlider", 0f),
					Player2Color = PlayerPrefs.GetFloat("P2ColorSlider", 0.636f),
					Player1Shade = PlayerPrefs.GetFloat("P1ShadeSlider", 0.636f),
					Player2Shade = PlayerPrefs.GetFloat("P2ShadeSlider", 0.636f),
					BoardName = PlayerPrefs.GetString("currentSelectedBoard", "PLAIN")
				};

				uiManager.UpdateUIValue<CustomizeValue>(new UIValue<CustomizeValue>()
				{
					Type = UIValueType.CustomizeValue,
					Value = customizeValue
				});
				break;

			// Sets only the shared statics; nothing is persisted.
			case CustomizeAction.SetBagColors:
				CustomizeManager.Player1BagColor = actionParams.P1Color;
				CustomizeManager.Player2BagColor = actionParams.P2Color;
				break;
		}
	}

    /// <summary>
    /// Names the enum type this manager accepts as its actions.
    /// </summary>
    public override System.Type GetActionType()
    {
        return typeof(CustomizeAction);
    }
}

/// <summary>
/// Carries the slider values and board name for StoreCustomization and the two colors for
/// SetBagColors; each action reads only its own fields.
/// </summary>
public class CustomizeActionParams : lanvarex.ActionParamsBase
{
    public float Player1Color
    {
        get;
        set;
    }

    public float Player1Shade
    {
        get;
        set;
    }

    public float Player2Color
    {
        get;
        set;
    }

    public float Player2Shade
    {
        get;
        set;
    }

    public string BoardName
    {
        get;
        set;
    }

    public Color P1Color
    {
        get;
        set;
    }

    public Color P2Color
    {
        get;
        set;
    }
}
