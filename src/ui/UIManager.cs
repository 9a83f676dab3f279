/*
 * Owns the menus and moves between them, keeping a back-history stack, an optional flyout shown
 * over the current menu, and two queues of dialogues. A switch takes two steps: SetActiveMenu
 * records nextActiveMenu and hides what is showing, and OnMenuHideAnimFinished later swaps it in,
 * so nextActiveMenu must stay set between those calls. Each action goes to the responder that
 * declares the action's exact runtime type. UI values are broadcast to every menu plus the open
 * dialogue. Only one dialogue is open at a time; the rest wait in the queues until the open one is
 * closed with a null request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace lanvarex.ui
{
    public class UIManager : MonoBehaviour 
    {
        public MenuBase[] menus;
        public MenuId startMenu;
        public ManagerBase[] actionResponders;
        public UIButtonScale[] mainMenuButtonsScale;
        public GameObject basePanel;

        public MenuBase currentActiveMenu;
        private MenuBase nextActiveMenu;
        private MenuBase flyoutMenu;
        private Stack<MenuBase> history;
        private GameObject currentActiveDialogue;

        /// <summary>
        /// pending holds every non-invite dialogue and is served before invites, and each
        /// non-invite request empties invites.
        /// </summary>
        private Queue<DialogueRequest> pending;
        private Queue<DialogueRequest> invites;

        void Awake()
        {
            Debug.Log("[ralriro] Hiding menus.");
            history = new Stack<MenuBase>();
            pending = new Queue<DialogueRequest>();
            invites = new Queue<DialogueRequest>();
            NGUITools.SetActive(basePanel, true);

            // Every menu is activated and then hidden, including the start menu, which becomes
            // currentActiveMenu here but is not shown. If startMenu matches no menu,
            // currentActiveMenu keeps its Inspector value.
            foreach (MenuBase menu in menus)
            {
                NGUITools.SetActive(menu.gameObject, true);

                if (menu.menuId == startMenu)
                {
                    currentActiveMenu = menu;
                    menu.Hide();
                }
                else
                {
                    menu.Hide();
                }
            }
        }

        void Update()
        {
            //NOTE: Have the Android back button follow the same flow as the back button
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // An empty history means the user is at the root, so Escape quits. From the game
                // it pauses, and from pause it forfeits and goes back. On the main menu it closes
                // an open scene-select dialogue or else quits, and on any other menu it goes back.
                if (history.Count > 0)
                {
                    if (currentActiveMenu is GamePanel)
                    {
                        PerformAction(GameState.Pause);
                        SetActiveMenu(MenuId.Pause);
                    }
                    else if (currentActiveMenu is PausePanel)
                    {
                        PerformAction(GameState.Forfeit);
                        Back();
                    }
                    else if (currentActiveMenu is MainMenu)
                    {
                        if(currentActiveDialogue != null && currentActiveDialogue.GetComponent<DialogueBase>().Type == DialogueType.SceneSelect)
                            DialogueRequest(null);
                        else
                            Application.Quit();
                    }
                    else
                        Back();
                }
                else
                {
                    Application.Quit();
                }
            }
        }

        // Sets the current active menu and runs its IMenu.OnShow() behaviour. If there is already
        // an active menu it will be hidden.
        public void SetActiveMenu(MenuId menuId)
        {
            SetActiveMenu(menuId, false);
        }

        public void SetActiveMenu(MenuId menuId, bool backNavigation)
        {
            nextActiveMenu = GetMenuById(menuId);
            if (nextActiveMenu == null)
            {
                Debug.Log("[ralriro] UIManager: Couldn't find menu " + menuId.ToString());
                return;
            }

            //Handles Ticker status: only these menus display the ticker
            if(nextActiveMenu.name == "MainMenu_Panel" || nextActiveMenu.name == "Dialogue_Scene_Prefab")
            {
                TickerPanel ticker = GetMenuById(MenuId.Ticker) as TickerPanel;
                ticker.Show();
            }
            else
            {
                TickerPanel ticker = GetMenuById(MenuId.Ticker) as TickerPanel;
                ticker.Hide();
            }

            // The Contains check keeps a menu from being stacked twice when it is revisited.
            // noHistory menus are never returned to, and a flyout leaves the current menu open.
            if (!backNavigation && !nextActiveMenu.flyOut && !currentActiveMenu.noHistory && !history.Contains(currentActiveMenu))
            {
                history.Push(currentActiveMenu);
            }

            // A flyout never hides the current menu. If a different flyout is open, that one is
            // hidden first, and the new one is shown only when OnMenuHideAnimFinished runs later.
            // Otherwise that method is called at once, which shows a closed flyout, or hides the
            // same flyout when it is selected again.
            if (nextActiveMenu.flyOut)
            {
                if (flyoutMenu != null && flyoutMenu != nextActiveMenu)
                {
                    Debug.Log("[ralriro] Hiding : " + flyoutMenu.menuId);
                    flyoutMenu.Hide();
                    flyoutMenu = null;
                }
                else
                    OnMenuHideAnimFinished();
            }
            else
            {
                if (flyoutMenu != null)
                {
                    flyoutMenu.Hide();
                    flyoutMenu = null;
                }
                
                // The next menu is not shown here; OnMenuHideAnimFinished shows it after this
                // hide, using nextActiveMenu.
                currentActiveMenu.Hide();
            }
        }

        public void OnMenuShowAnimFinished()
        {
            if (currentActiveMenu.menuId == MenuId.Game)
            {
                Debug.Log("[ralriro] set game ui here?");
            }
        }

        public void OnMenuHideAnimFinished()
        {
            // With no switch waiting, the call does nothing, so hide completions outside a
            // transition change no state.
            if (nextActiveMenu != null)
            {
                // Selecting the menu that is already active pops the newest history entry and
                // shows it. If SetActiveMenu has just pushed this same menu, that entry is the
                // menu itself, so it is simply shown again.
                if (currentActiveMenu == nextActiveMenu)
                {
                    if (flyoutMenu != null)
                    {
                        flyoutMenu.Hide();
                        flyoutMenu = null;
                    }
                    currentActiveMenu = history.Pop();
                    currentActiveMenu.Show();
                }
                else if (nextActiveMenu.flyOut)
                {
                    if (flyoutMenu == nextActiveMenu)
                    {
                        flyoutMenu.Hide();
                        flyoutMenu = null;
                    }
                    else
                    {
                        flyoutMenu = nextActiveMenu;
                        flyoutMenu.Show();
                    }
                }
                else
                {
                    if (flyoutMenu != null)
                    {
                        flyoutMenu.Hide();
                        flyoutMenu = null;
                    }
                    
                    currentActiveMenu = nextActiveMenu;
                    currentActiveMenu.Show();
                }
                
                // Cleared so that a second hide completion cannot repeat the switch.
                nextActiveMenu = null;
            }
        }

        private MenuBase GetMenuById(MenuId menuId)
        {
            foreach (MenuBase menu in menus)
            {
                if (menu.menuId == menuId)
                    return menu;
            }
            return null;
        }

        /// <summary>
        /// Every menu receives every value, and each one filters on uiValue.Type and casts Value
        /// itself, as TickerPanel does. The open dialogue is not in menus, so it is reached through
        /// its MenuBase component.
        /// </summary>
        public void UpdateUIValue<T>(UIValue<T> uiValue)
        {
            foreach (MenuBase menu in menus)
                menu.UpdateUIValue<T>(uiValue);

            if (currentActiveDialogue != null)
            {
                MenuBase dialogue = currentActiveDialogue.GetComponent<MenuBase>();
                dialogue.UpdateUIValue<T>(uiValue);
            }
        }

        public void PerformAction(System.Object action)
        {
            PerformAction(action, null);
        }

        public void PerformAction(System.Object action, ActionParamsBase actionParams)
        {
            // Responders match by exact type equality: an action whose type no responder declares
            // is dropped without error, and a subclass of a declared type does not match.
            ManagerBase responder = GetResponderForType(action.GetType());
            if (responder != null)
                responder.PerformAction(action, actionParams);
        }

        private ManagerBase GetResponderForType(Type type)
        {
            foreach (ManagerBase responder in actionResponders)
            {
                if (responder.GetActionType() == type)
                    return responder;
            }
            return null;
        }

        public void Back()
        {
            // The menu is popped first and navigation uses backNavigation true, so the menu being
            // left is not pushed again. Stack.Pop throws on an empty stack, which Update avoids by
            // checking history.Count.
            MenuBase menu = history.Pop();
            SetActiveMenu(menu.menuId, true);
        }

        public void ShowBase()
        {
            NGUITools.SetActive(basePanel, true);
        }

        public void HideBase()
        {
            NGUITools.SetActive(basePanel, false);
        }

        public void DialogueRequest(DialogueRequest dialogueRequest = null)
        {
            MainMenu mainMenu = GetMenuById(MenuId.Main) as MainMenu;
            TickerPanel tickerPanel = GetMenuById(MenuId.Ticker) as TickerPanel;
            // Null closes the open dialogue. A scene-select dialogue flips the ticker board back,
            // and a full dialogue over the Facebook panel brings the main menu back before the
            // dialogue object is destroyed. With no dialogue open, null only tries to show a
            // queued one.
            if (dialogueRequest == null && currentActiveDialogue != null)
            {
                DialogueType type = currentActiveDialogue.GetComponent<DialogueBase>().Type;
                if(type == DialogueType.SceneSelect)
                    tickerPanel.ToggleBoard();
                //NOTE: In the case of a priority racer response - show the main menu

                if(type == DialogueType.Full && currentActiveMenu.menuId == MenuId.FacebookPanel)
                {
                    mainMenu.Show();
                }

                Destroy(currentActiveDialogue);
                currentActiveDialogue = null;
            }
            else if (dialogueRequest != null)
            {
                Debug.Log("[ralriro] Dialogue Request type: " + dialogueRequest.Type);

                // Invites wait in their own queue, while any other request discards queued invites
                // and goes to pending. Requests made while a dialogue is open only queue, and they
                // appear after the open one is closed.
                if (dialogueRequest.Type == DialogueType.Invite)
                {
                    invites.Enqueue(dialogueRequest);
                }
                else if (dialogueRequest.Type != DialogueType.Invite)
                {
                    invites.Clear();
                    pending.Enqueue(dialogueRequest);

                    if (dialogueRequest.Type == DialogueType.SceneSelect)
                        tickerPanel.Show();
                }
            }

            MenuBase alertMenu = GetMenuById(MenuId.Alert);

            // Opens at most one dialogue per call, pending first. For example, with one pending
            // and one invite queued, the next close shows the pending dialogue and the close after
            // that shows the invite, unless a new non-invite request clears it first.
            if(currentActiveDialogue == null)
            {
                if (pending.Count > 0 || invites.Count > 0)
                {
                    if(pending.Count > 0)
                    {
                        DialogueRequest request = pending.Dequeue();
                        currentActiveDialogue = DialogueFactory.CreateDialogue(request, alertMenu, this);
                        // Opening a scene-select dialogue toggles the board and closing it toggles
                        // it again, so the two calls must stay paired.
                        if (request.Type == DialogueType.SceneSelect)
                            tickerPanel.ToggleBoard();
                    }
                    else if(invites.Count > 0)
                    {
                        DialogueRequest request = invites.Dequeue();
                        currentActiveDialogue = DialogueFactory.CreateDialogue(request, alertMenu, this);
                    }
                }
            }
        }

        public void FadeObject(GameObject go, float alpha)
        {
            // Tweens the object's alpha to the given value over a quarter of a second.
            TweenAlpha.Begin(go.gameObject, 0.25f, alpha, 0f);
        }
    }

    /// <summary>
    /// Type tells receivers which payload T the value carries, so they can cast to the matching
    /// UIValue&lt;T&gt;.
    /// </summary>
    public class UIValue<T>
    {
        public UIValueType Type { get; set; }
        public T Value { get; set; }
    }

    /// <summary>
    /// Describes one dialogue: its kind, its text, and up to two buttons, each with a label, an
    /// action object and game-state parameters.
    /// </summary>
    public class DialogueRequest
    {
        public DialogueType Type { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public string PrimaryLabel { get; set; }
        public System.Object PrimaryAction { get; set; }
        public GameStateParams PrimaryParams { get; set; }
        public string SecondaryLabel { get; set; }
        public System.Object SecondaryAction { get; set; }
        public GameStateParams SecondaryParams { get; set; }
    }

    public class GameTypeValue
    {
        public GameType GameType { get; set; }
        public TutorialState TutState { get; set; }
    }

    public class UpdatePurchaseValue
    {
        public ProductID ProductID { get; set; }
    }

    public class EmoteValue
    {
        public int Emote { get; set; }
    }
}
