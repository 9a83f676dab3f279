// The screen as text: what a player would see of the scene, for the `show` command.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using lanvarex;
using lanvarex.ui;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Each call searches the scene again; Describe uses the first active UIManager that Unity
    /// finds.
    /// </summary>
    public static class ScreenText
    {
        public static UIManager UIManager()
        {
            return Object.FindObjectOfType<UIManager>();
        }

        /// <summary>
        /// Active objects whose every parent has a scale: a menu hidden by its tween has none.
        /// </summary>
        public static bool Visible(GameObject gameObject)
        {
            // activeInHierarchy is already false when any ancestor is inactive, so the loop below
            // only has to look at scale.
            if (!gameObject.activeInHierarchy)
            {
                return false;
            }
            // Walks from the object itself up to the root, so a panel shrunk to (1, 0, 1) hides
            // every child while they stay active; the z scale is never checked.
            for (Transform t = gameObject.transform; t != null; t = t.parent)
            {
                if (t.localScale.x == 0 || t.localScale.y == 0)
                {
                    return false;
                }
            }
            return true;
        }

        public static IEnumerable<T> Visible<T>() where T : Component
        {
            // GetComponentsInChildren also returns each root's own components and skips inactive
            // objects; widgets must also be enabled with alpha of at least 0.01, while other
            // components only need Visible.
            return Engine.RootObjects().SelectMany(g => g.GetComponentsInChildren<T>())
                .Where(c => Visible(c.gameObject) && !(c is UIWidget widget && (!widget.enabled || widget.alpha < 0.01f)));
        }

        /// <summary>
        /// Lines always come in one order: menu, dialogue, buttons, labels, sprites, colours,
        /// textures, then the bag line when it applies.
        /// </summary>
        public static string Describe()
        {
            var text = new StringBuilder();
            UIManager ui = UIManager();
            // The active menu and the shown menus can differ, since a menu counts as shown
            // whenever its panel passes Visible.
            text.AppendLine("menu: " + (ui.currentActiveMenu != null ? ui.currentActiveMenu.menuId.ToString() : "none")
                + "; showing: " + string.Join(", ", ui.menus.Where(m => Visible(m.panel)).Select(m => m.menuId)));
            foreach (DialogueBase dialogue in Visible<DialogueBase>().Where(d => d.menuId == MenuId.Dialogue))
            {
                text.AppendLine("dialogue: " + dialogue.Type + Say(dialogue.title) + Say(dialogue.summary));
            }
            text.AppendLine("buttons: " + string.Join(", ", Visible<MenuButton>().Select(Button)));
            // Labels with empty text are skipped.
            foreach (UILabel label in Visible<UILabel>().Where(l => l.text.Length > 0))
            {
                // A label counts as an alert if any ancestor has AlertBehavior or its direct
                // parent has AlertPanel.
                bool alert = label.GetComponentInParent<AlertBehavior>() != null || label.transform.parent.GetComponent<AlertPanel>() != null;
                // When the direct parent is a MenuButton, its name prefixes the label, giving
                // lines such as "label Play/Text: Play".
                MenuButton button = label.transform.parent.GetComponent<MenuButton>();
                text.AppendLine((alert ? "alert " : "label ") + (button != null ? button.name + "/" : "") + label.name + ": " + label.text);
            }
            // A sprite is listed when it has a sprite name or is partly filled; a fill of 0.5
            // prints as " (fill 0.50)".
            text.AppendLine("sprites: " + string.Join(", ", Visible<UISprite>().Where(s => !string.IsNullOrEmpty(s.spriteName) || s.fillAmount < 1)
                .Select(s => s.name + "=" + s.spriteName + (s.fillAmount < 1 ? " (fill " + s.fillAmount.ToString("0.00") + ")" : ""))));
            // Tinted widgets show their colour: the bag previews and the round's bag icons.
            text.AppendLine("colours: " + string.Join(", ", Visible<UISprite>().Where(s => s.color != Color.white).Select(s => s.name + "=#" + Hex(s.color.r) + Hex(s.color.g) + Hex(s.color.b))));
            text.AppendLine("textures: " + string.Join(", ", Visible<UITexture>().Where(t => t.mainTexture != null).Select(t => t.name + "=" + t.mainTexture.name)));
            BagToss toss = Object.FindObjectOfType<BagToss>();
            // currentItem is non-public, so it is read by reflection; the bag line appears only
            // when that bag exists, the toss is enabled and bagReady is set.
            var bag = toss == null ? null : (GameObject)typeof(BagToss).GetField("currentItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(toss);
            if (bag != null && toss.enabled && toss.bagReady)
            {
                // The world position becomes pixel coordinates, and both are cut to whole numbers.
                Vector3 point = Camera.main.WorldToScreenPoint(bag.transform.position);
                text.AppendLine("bag: " + (int)point.x + " " + (int)point.y);
            }
            return text.ToString();
        }

        static string Hex(float channel)
        {
            // Clamping keeps each channel between 00 and FF; 0.5 gives 127.5, which Math.Round's
            // default to-even rounding makes 128, printed "80".
            return ((int)System.Math.Round(Mathf.Clamp01(channel) * 255)).ToString("X2");
        }

        static string Say(UILabel label)
        {
            return label != null && label.text.Length > 0 ? " | " + label.text : "";
        }

        static string Button(MenuButton button)
        {
            UIButton uiButton = button.GetComponent<UIButton>();
            string state = uiButton == null ? "" : (uiButton.isEnabled ? "" : " disabled") + (string.IsNullOrEmpty(uiButton.normalSprite) ? "" : " " + uiButton.normalSprite);
            string name = button.name == button.buttonId.ToString() ? "" : " " + button.name;
            // The name is shown only when it differs from the id, so buttonId Play named
            // "PlayButton", disabled, with normal sprite "btn" gives "Play PlayButton [disabled
            // btn]".
            return button.buttonId + name + (state.Length > 0 ? " [" + state.Trim() + "]" : "");
        }
    }
}
