/*
 * Handles clicks on the More menu's three buttons, but every case is empty, so a click changes
 * nothing here; no UI value types are handled either.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public class MoreMenu : MenuBase
    {
        public MoreMenu()
        {
        }

        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {
            switch (buttonId)
            {
                case MenuButtonId.More_MoreApps:
                    break;
                case MenuButtonId.More_RALRIROWebsite:
                    break;
                case MenuButtonId.More_EmailUs:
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
