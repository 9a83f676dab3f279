// The player's side of the start: typed commands become the touches, clicks and key presses that
// Unity would hand the game, and frames run between them.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using lanvarex.ui;
using UnityEngine;
using Vectrosity;

namespace Host
{
    public class Commands
    {
        // Simulated seconds run after each command, so tweens and menu switches finish.
        const float SettleSeconds = 0.5f;

        readonly float speed;
        readonly TextWriter output;
        readonly Stopwatch clock = Stopwatch.StartNew();
        double simulated;

        public Commands(float speed, TextWriter output)
        {
            this.speed = speed;
            this.output = output;
        }

        /// <summary>
        /// Runs one typed command; false once the player quits.
        /// </summary>
        public bool Run(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            try
            {
                switch (words[0])
                {
                    case "show":
                        output.Write(ScreenText.Describe());
                        return true;
                    case "click":
                        Click(words[1], words.Length > 2 ? words[2] : null);
                        break;
                    case "swipe":
                        Swipe(Point(words, 1), Point(words, 3));
                        break;
                    case "tap":
                        Gesture.RaiseMultiTap(new Tap(Point(words, 1), 2));
                        break;
                    case "wait":
                        Advance(Number(words[1]));
                        break;
                    case "back":
                        Input.PressKey(KeyCode.Escape);
                        break;
                    case "slider":
                        UISlider slider = ScreenText.Visible<UISlider>().FirstOrDefault(s => s.name == words[1]);
                        if (slider == null)
                        {
                            output.WriteLine("[host] no slider " + words[1]);
                            return true;
                        }
                        slider.value = Number(words[2]);
                        break;
                    case "perform":
                        Perform(words);
                        break;
                    case "set": Editor.Set(words, output); break;
                    case "fields": Editor.Fields(words, output); return true;
                    case "quit":
                        return false;
                    default:
                        output.WriteLine("[host] unknown command " + words[0]);
                        return true;
                }
            }
            catch (IndexOutOfRangeException)
            {
                output.WriteLine("[host] " + words[0] + " needs more values");
                return true;
            }
            catch (FormatException)
            {
                output.WriteLine("[host] not a number in: " + line);
                return true;
            }
            catch (Exception ex)
            {
                // As Unity does with a script's exception: it goes to the log and the game goes on.
                UnityEngine.Debug.LogException(ex);
                output.WriteLine("[host] " + words[0] + " threw " + ex.GetType().Name + " (in the game's log)");
                return true;
            }
            Settle();
            return true;
        }

        public void Settle()
        {
            Advance(SettleSeconds);
        }

        /// <summary>
        /// Runs frames for the simulated seconds, paced against the real clock unless speed is 0.
        /// </summary>
        public void Advance(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameStep));
            for (int i = 0; i < frames && !Application.QuitRequested; i++)
            {
                Engine.Frame();
                simulated += Engine.FrameStep;
                if (speed > 0)
                {
                    int ahead = (int)(simulated / speed * 1000 - clock.ElapsedMilliseconds);
                    if (ahead > 0)
                    {
                        System.Threading.Thread.Sleep(ahead);
                    }
                }
            }
        }

        /// <summary>
        /// Clicks the visible button with that id (and object name, where several share the id):
        /// the open dialogue's first, then the active menu's, then any other. A disabled button
        /// takes no click, as NGUI's camera does.
        /// </summary>
        void Click(string id, string name)
        {
            MenuButton[] buttons = ScreenText.Visible<MenuButton>().Where(b => b.buttonId.ToString() == id && (name == null || b.name == name)).ToArray();
            MenuButton button = buttons.FirstOrDefault(b => b.GetComponentInParent<DialogueBase>() != null)
                ?? buttons.FirstOrDefault(b => b.GetComponentInParent<MenuBase>() == ScreenText.UIManager().currentActiveMenu)
                ?? buttons.FirstOrDefault();
            if (button == null)
            {
                output.WriteLine("[host] no visible button " + id);
                return;
            }
            UIButton uiButton = button.GetComponent<UIButton>();
            if (uiButton != null && !uiButton.isEnabled)
            {
                output.WriteLine("[host] " + id + " is disabled");
                return;
            }
            button.SendMessage("OnClick");
        }

        /// <summary>
        /// Sends an action through the UIManager as a screen of the game would: `perform
        /// PlayFabAction.UserName UserName=Bob` (the params are the action's XParams class, for
        /// a screen such as the name dialogue that the scripts have no widget for).
        /// </summary>
        void Perform(string[] words)
        {
            string[] name = words[1].Split('.');
            Type actionType = typeof(MenuBase).Assembly.GetType("lanvarex." + name[0]);
            if (actionType == null || !actionType.IsEnum || !Enum.IsDefined(actionType, name[1]))
            {
                output.WriteLine("[host] no action " + words[1]);
                return;
            }
            Type paramsType = typeof(MenuBase).Assembly.GetType("lanvarex." + name[0].Replace("Action", "") + "Params");
            object parameters = words.Length > 2 && paramsType != null ? Activator.CreateInstance(paramsType) : null;
            foreach (string pair in words.Skip(2))
            {
                PropertyInfo property = paramsType.GetProperty(pair.Split('=')[0]);
                string value = pair.Substring(pair.IndexOf('=') + 1);
                property.SetValue(parameters, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, value) : Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
            }
            ScreenText.UIManager().PerformAction(Enum.Parse(actionType, name[1]), (lanvarex.ActionParamsBase)parameters);
        }

        /// <summary>
        /// A finger down at the start, moved to the end over a few frames, and lifted there.
        /// </summary>
        void Swipe(Vector2 from, Vector2 to)
        {
            const int steps = 5;
            Gesture.RaiseTouchDown(from);
            Advance(Engine.FrameStep);
            for (int i = 1; i <= steps; i++)
            {
                Gesture.RaiseTouch(Vector2.Lerp(from, to, i / (float)steps));
                Advance(Engine.FrameStep);
            }
            VectorLine line = VectorLine.Last;
            if (line != null && line.active)
            {
                string colour = line.color == Color.green ? "green, in range" : line.color == Color.red ? "red, too long" : "white, too short";
                output.WriteLine("[host] aiming line " + (int)line.GetLength() + " px, " + colour);
            }
            Gesture.RaiseTouchUp(to);
        }

        static Vector2 Point(string[] words, int index)
        {
            return new Vector2(Number(words[index]), Number(words[index + 1]));
        }

        static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
