/*
 * Help screen whose only action is Back, which returns to the previous menu through the UI
 * manager; it handles no UI values.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public class HelpPanel : MenuBase
    {
        public HelpPanel()
        {
        }

        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {
            switch (buttonId)
            {
                case MenuButtonId.Back:
                
                    uiManager.Back();
                    break;
            }
        }

        public override void UpdateUIValue<T>(UIValue<T> uiValue)
        {
            switch (uiValue.Type)
            {
            }
        }
    }

}
