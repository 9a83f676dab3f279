// What the Unity scenes and prefabs would hold, built from code: the main scene (the core object
// with every manager, the UI with each menu and its buttons, the camera), the prefabs that
// Resources serves and the three game scenes. Art is left blank.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using lanvarex;
using lanvarex.ui;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds in code what the scenes and prefabs would hold.
    /// </summary>
    public static class Scenes
    {
        public static void Build()
        {
            // Prefabs come first, since BuildMain loads BagPrefab, FriendButton_Prefab and
            // Alert_Prefab through Resources; the tools come after the main scene.
            Engine.Build(() =>
            {
                BuildPrefabs();
                BuildMain();
                Editor.BuildTools();
            });
            // The game scenes are handed to the engine as builders, not built here.
            GameScene("backyard_41_scene");
            GameScene("tailgate");
            GameScene("beach");
        }

        static void BuildMain()
        {
            GameObject core = new GameObject("RALRIROCore");
            core.AddComponent<RALRIROCore>();
            // Every manager sits on the one core object; the GetComponent<BagManager> calls below
            // rely on that.
            foreach (Type manager in new[] { typeof(GameManager), typeof(BagToss), typeof(BagManager), typeof(MultiplayerManager), typeof(PhotonManager),
                typeof(PlayFabManager), typeof(SocialManager), typeof(PushNotificationManager), typeof(ServiceInitManager), typeof(AccountManager),
                typeof(SceneDirector), typeof(SoundManager), typeof(IAPManager), typeof(AdsManager), typeof(CustomizeManager), typeof(SettingsManager), typeof(DeviceManager) })
            {
                core.AddComponent(manager);
            }
            core.GetComponent<BagManager>().bagPrefab = Resources.Load("BagPrefab") as GameObject;
            core.GetComponent<BagManager>().remoteBagArray = new NetworkBag[0];

            GameObject camera = new GameObject("Main Camera");
            // The tag is how Camera.main finds this camera.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            camera.AddComponent<SmoothFollow>();

            GameObject root = new GameObject("UI Root");
            root.AddComponent<UIRoot>();
            UIManager ui = root.AddComponent<UIManager>();
            ui.basePanel = Child(root, "Base");
            ui.startMenu = MenuId.Main;

            MenuBase endGame = Menu<EndGamePanel>(Child(root, "EndGame_Panel"), MenuId.EndGame, MenuButtonId.EndGame_Rematch, MenuButtonId.EndGame_Quit);
            GamePanel game = Menu<GamePanel>(Child(root, "Game_Panel"), MenuId.Game, MenuButtonId.Back, MenuButtonId.InGame_ExitGame);
            game.endGamePanel = endGame.gameObject;
            // The in-game menus are never gone back to: leaving them returns to the main menu.
            endGame.noHistory = true;
            game.noHistory = true;
            game.backButton = ButtonOf(game, MenuButtonId.Back).gameObject;
            // The in-game messages are images named after the message.
            game.messageSprite = Widget<UISprite>(game.panel, "messageSprite");
            // The atlas sits on the sprite's own object; each message below needs an entry of that
            // name.
            game.messageSprite.atlas = game.messageSprite.gameObject.AddComponent<UIAtlas>();
            foreach (string message in new[] { "ith", "otb", "fb", "youwin", "youlose", "outoftime" })
            {
                game.messageSprite.atlas.spriteList.Add(new UISpriteData { name = message, width = 256, height = 64 });
            }

            SettingsPanel settings = Menu<SettingsPanel>(Child(root, "Settings_Panel"), MenuId.Settings, MenuButtonId.Settings_Back, MenuButtonId.Settings_SoundFx,
                MenuButtonId.Settings_Shadows, MenuButtonId.Settings_FaceBook, MenuButtonId.Settings_GameServices, MenuButtonId.Settings_RestorePurchases, MenuButtonId.Settings_EmailUs);
            settings.soundFxButton = UIButtonOf(settings, MenuButtonId.Settings_SoundFx);
            settings.shadowsButton = UIButtonOf(settings, MenuButtonId.Settings_Shadows);
            settings.fbButton = UIButtonOf(settings, MenuButtonId.Settings_FaceBook);
            settings.restorePurchases = UIButtonOf(settings, MenuButtonId.Settings_RestorePurchases);
            settings.emailUs = UIButtonOf(settings, MenuButtonId.Settings_EmailUs);
            // The icons are children of their buttons, so they move and hide with them.
            settings.soundFxIcon = Widget<UISprite>(settings.soundFxButton.gameObject, "soundFxIcon");
            settings.shadowIcon = Widget<UISprite>(settings.shadowsButton.gameObject, "shadowIcon");

            PausePanel pause = Menu<PausePanel>(Child(root, "Pause_Panel"), MenuId.Pause, MenuButtonId.InGame_Resume, MenuButtonId.InGame_ExitGame,
                MenuButtonId.InGame_ToggleSound, MenuButtonId.InGame_ToggleShadows);
            pause.noHistory = true;
            pause.soundFxButton = UIButtonOf(pause, MenuButtonId.InGame_ToggleSound);
            pause.shadowsButton = UIButtonOf(pause, MenuButtonId.InGame_ToggleShadows);
            pause.soundFxIcon = Widget<UISprite>(pause.soundFxButton.gameObject, "soundFxIcon");
            pause.shadowIcon = Widget<UISprite>(pause.shadowsButton.gameObject, "shadowIcon");

            TickerPanel ticker = Menu<TickerPanel>(Child(root, "Ticker_Panel"), MenuId.Ticker, MenuButtonId.MainMenu_RemoveAds, MenuButtonId.MainMenu_More,
                MenuButtonId.MainMenu_Settings, MenuButtonId.MainMenu_Account);
            ticker.adsButton = UIButtonOf(ticker, MenuButtonId.MainMenu_RemoveAds);
            // The board button group and the return button swap while the scene picker is open.
            ticker.uiBoard = Child(ticker.panel, "uiBoard");
            // The customize button is only created; no panel field keeps it.
            Button<MenuButton>(ticker.uiBoard, MenuButtonId.MainMenu_Customize);
            ticker.rankingsButton = Button<MenuButton>(ticker.uiBoard, MenuButtonId.Account_Leaderboards).GetComponent<UIButton>();
            ticker.uiReturn = Child(ticker.panel, "uiReturn");
            Button<MenuButton>(ticker.uiReturn, MenuButtonId.Back);
            // The return group starts hidden, so the board group shows first.
            ticker.uiReturn.SetActive(false);

            Menu<MainMenu>(Child(root, "MainMenu_Panel"), MenuId.Main, MenuButtonId.SinglePlayer_SinglePlayer, MenuButtonId.SinglePlayer_TimeAttack,
                MenuButtonId.MultiPlayer_PlayOnline, MenuButtonId.MultiPlayer_PassAndPlay, MenuButtonId.OnlineGame_Facebook, MenuButtonId.MainMenu_Help);
            Menu<HelpPanel>(Child(root, "Help_Panel"), MenuId.Help, MenuButtonId.Back);
            Menu<MoreMenu>(Child(root, "More_Panel"), MenuId.More, MenuButtonId.More_MoreApps, MenuButtonId.More_RALRIROWebsite, MenuButtonId.More_EmailUs);
            FBPanel facebook = Menu<FBPanel>(Child(root, "Facebook_Panel"), MenuId.FacebookPanel, MenuButtonId.Back, MenuButtonId.FacebookPanel_Login);
            facebook.friendButtonPrefab = Resources.Load("FriendButton_Prefab") as GameObject;
            Menu<AccountPanel>(Child(root, "Account_Panel"), MenuId.Account, MenuButtonId.Account_Back, MenuButtonId.Account_Achievements,
                MenuButtonId.Account_Leaderboards, MenuButtonId.Account_SignOut);
            CustomizePanel customize = Menu<CustomizePanel>(Child(root, "Customize_Panel"), MenuId.Customize, MenuButtonId.Customize_Back, MenuButtonId.Customize_BuyBagColors);
            Customize(customize);
            AlertPanel alert = Menu<AlertPanel>(Child(root, "Alert_Panel"), MenuId.Alert);
            alert.alertPrefab = Resources.Load("Alert_Prefab") as GameObject;

            // Gathered after every menu is built, inactive ones included; a menu added after this
            // line is not in the list, and its uiManager is not set.
            ui.menus = root.GetComponentsInChildren<MenuBase>(true);
            foreach (MenuBase menu in ui.menus)
            {
                menu.uiManager = ui;
            }
            // Filling comes last, since Fill only touches fields still null or destroyed and so
            // leaves all the wiring above alone.
            foreach (Component component in Engine.RootObjects().SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>(true)))
            {
                Fill(component, true);
            }
        }

        /// <summary>
        /// The board list (a button and an in-use label for each board the panel knows) and the
        /// four bag sliders, wired to the panel as the inspector would.
        /// </summary>
        static void Customize(CustomizePanel customize)
        {
            customize.boardGrid = Child(customize.panel, "boardGrid");
            // Each entry's in-use label carries the selected_board tag and starts disabled.
            foreach (string board in new[] { "PLAIN", "ACO", "*RALRIRO", "ARROWS", "HD", "BLUEFLAME", "CAMO", "MERICA", "BLACKANDRED" })
            {
                GameObject entry = Child(customize.boardGrid, board);
                Widget<UILabel>(Widget<UIButton>(entry, board + "_Button").gameObject, "label");
                UILabel inUse = Widget<UILabel>(entry, board + "_Label");
                inUse.tag = "selected_board";
                inUse.text = "IN USE";
                inUse.enabled = false;
            }
            // The callbacks read UISlider.current, which NGUI sets to the slider raising onChange.
            customize.player1ColorSlider = Slider(customize, "player1ColorSlider", () => customize.OnP1ColorSliderChange(UISlider.current.value));
            customize.player1ShadeSlider = Slider(customize, "player1ShadeSlider", () => customize.OnP1ShadeSliderChange(UISlider.current.value));
            customize.player2ColorSlider = Slider(customize, "player2ColorSlider", () => customize.OnP2ColorSliderChange(UISlider.current.value));
            customize.player2ShadeSlider = Slider(customize, "player2ShadeSlider", () => customize.OnP2ShadeSliderChange(UISlider.current.value));
        }

        static UISlider Slider(MenuBase menu, string name, EventDelegate.Callback onChange)
        {
            UISlider slider = Widget<UISlider>(menu.panel, name);
            EventDelegate.Add(slider.onChange, onChange);
            return slider;
        }

        static void BuildPrefabs()
        {
            // Registered under the path the game loads the click sound by.
            Resources.Register("Sounds/ClickAudio", AudioClip.Create("ClickAudio", 0.1f));
            Dialogue<DialogueBase>("Dialogue_Loading_Prefab", false);
            Dialogue<DialogueBase>("Dialogue_Full_Prefab", true);
            Dialogue<DialogueBase>("Dialogue_Small_Prefab", true);
            Dialogue<DialogueBase>("Dialogue_Tutorial_Prefab", true);
            // Registered after its scene buttons are added, since Dialogue registers only plain
            // DialogueBase.
            SceneSelectBase scenes = Dialogue<SceneSelectBase>("Dialogue_Scene_Prefab", false);
            scenes.sceneButtons = new List<SceneSelectButton>();
            // Each scene's title, the computer's difficulty there, and the wins (or time attack
            // score) that unlock it.
            foreach (var (id, title, ai, wins, score) in new[] {
                (MenuButtonId.Scene_BackyardBBQ, "Backyard BBQ", AIDifficultyName.Beginner, 0, 0),
                (MenuButtonId.Scene_TailGate, "Tailgate", AIDifficultyName.Intermediate, 3, 25),
                (MenuButtonId.Scene_Beach, "Beach", AIDifficultyName.Hard, 6, 50) })
            {
                SceneSelectButton sceneButton = Button<SceneSelectButton>(scenes.panel, id);
                sceneButton.SceneTitle = title;
                sceneButton.aiName = ai;
                sceneButton.WinsToUnlock = wins;
                sceneButton.ScoreToUnlock = score;
                // Filled as a prefab, so no scene object is looked up for it.
                Fill(sceneButton, false);
                scenes.sceneButtons.Add(sceneButton);
            }
            Resources.Register("Dialogue_Scene_Prefab", scenes.gameObject);

            GameObject emote = new GameObject("Emote_Prefab");
            Widget<UISprite>(emote, "emote").spriteName = "emote";
            Resources.Register("Emote_Prefab", emote);

            GameObject alert = new GameObject("Alert_Prefab");
            AlertBehavior behavior = alert.AddComponent<AlertBehavior>();
            behavior.visibleScale = Vector3.one;
            Fill(behavior, false);
            Resources.Register("Alert_Prefab", alert);

            // FBPanel reads the button, the friend's values and the "Label" child off the prefab's root.
            GameObject friend = new GameObject("FriendButton_Prefab");
            FriendButton friendButton = friend.AddComponent<FriendButton>();
            friendButton.buttonId = MenuButtonId.FacebookPanel_Friend;
            friend.AddComponent<FacebookFriendValue>();
            Widget<UILabel>(friend, "Label");
            Fill(friendButton, false);
            Resources.Register("FriendButton_Prefab", friend);

            GameObject bag = new GameObject("BagPrefab");
            // A flat box, 0.8 square and 0.25 high.
            bag.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.25f, 0.8f);
            // Heavy air drag: a thrown bag drops onto the board rather than sliding over it.
            bag.AddComponent<Rigidbody>().drag = 2f;
            bag.AddComponent<ConstantForce>();
            bag.AddComponent<Renderer>().material = new Material((Shader)null);
            bag.AddComponent<PhotonView>();
            bag.AddComponent<BagDetector>();
            bag.AddComponent<NetworkBag>();
            Resources.Register("BagPrefab", bag);
        }

        /// <summary>
        /// A dialogue prefab: its labels and, where the factory fills them, its primary and
        /// secondary buttons.
        /// </summary>
        static T Dialogue<T>(string name, bool buttons) where T : DialogueBase
        {
            // All dialogues share MenuId.Dialogue; they are told apart by prefab name.
            T dialogue = Menu<T>(new GameObject(name), MenuId.Dialogue);
            if (buttons)
            {
                dialogue.primaryButton = Button<MenuButton>(dialogue.panel, MenuButtonId.Dialogue_Primary);
                dialogue.secondaryButton = Button<MenuButton>(dialogue.panel, MenuButtonId.Dialogue_Secondary);
                dialogue.primaryLabel = Widget<UILabel>(dialogue.primaryButton.gameObject, "primaryLabel");
                dialogue.secondaryLabel = Widget<UILabel>(dialogue.secondaryButton.gameObject, "secondaryLabel");
            }
            Fill(dialogue, false);
            // Subclasses are registered by the caller once it has finished setting them up.
            if (typeof(T) == typeof(DialogueBase))
            {
                Resources.Register(name, dialogue.gameObject);
            }
            return dialogue;
        }

        /// <summary>
        /// A game scene: the ground, the board (boxes round the hole, tagged "Board"), the hole's
        /// trigger, the throw point tagged "GameController", the tutorial's parent and hints, and
        /// the GameSceneManager with the scene's wind. From the reset camera the board is 15 units
        /// beyond the throw point.
        /// </summary>
        static void GameScene(string name)
        {
            Engine.RegisterScene(name, () =>
            {
                // Centred at -0.5 with height 1, so the ground's top is at y = 0.
                Box(null, "Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
                GameObject board = new GameObject("Board");
                board.transform.position = new Vector3(0, 0.5f, -10);
                // The hole, 1.5 units square, is centred 2.5 units from the far end.
                Box(board, "BoardNear", new Vector3(0, 0, 1.375f), new Vector3(4, 1, 5.25f)).tag = "Board";
                Box(board, "BoardFar", new Vector3(0, 0, -3.375f), new Vector3(4, 1, 1.25f)).tag = "Board";
                // The side boxes span 0.75 to 2 units either side of the centre line, leaving the
                // hole's 1.5 unit width open.
                Box(board, "BoardLeft", new Vector3(-1.375f, 0, -2.5f), new Vector3(1.25f, 1, 1.5f)).tag = "Board";
                Box(board, "BoardRight", new Vector3(1.375f, 0, -2.5f), new Vector3(1.25f, 1, 1.5f)).tag = "Board";
                GameObject hole = Box(board, "Hole", new Vector3(0, 0.5f, -2.5f), new Vector3(1.5f, 0.6f, 1.5f));
                hole.tag = "Hole";
                // A trigger, so a bag falls through the hole and is detected by overlap, not
                // stopped.
                hole.GetComponent<BoxCollider>().isTrigger = true;

                GameObject manager = new GameObject("GameSceneManager");
                GameSceneManager scene = manager.AddComponent<GameSceneManager>();
                scene.sceneWindManager = manager.AddComponent<WindManager>();
                scene.sceneBoard = board;
                scene.sceneBoardSurface = Child(board, "BoardSurface");
                scene.sceneBoardSurface.AddComponent<Renderer>().material = new Material((Shader)null);

                GameObject throwPoint = new GameObject("ThrowPoint");
                throwPoint.tag = "GameController";
                // At z = 5, 15 units from the board's centre at z = -10.
                throwPoint.transform.position = new Vector3(0, 3.3f, 5);
                // Decorate adds its balloon only in the backyard scene.
                Editor.Decorate(name);

                GameObject tutorial = new GameObject("TutorialPanel");
                tutorial.tag = "Tutorial";
                foreach (string hint in new[] { "Hint_Swipe", "Hint_Wind", "Hint_TossType", "Hint_BagScores" })
                {
                    Widget<UISprite>(tutorial, hint).spriteName = hint;
                    // Every hint starts inactive.
                    tutorial.transform.Find(hint).gameObject.SetActive(false);
                }
            });
        }

        static GameObject Box(GameObject parent, string name, Vector3 position, Vector3 size)
        {
            // With no parent, the local position is the world position.
            GameObject box = parent == null ? new GameObject(name) : Child(parent, name);
            box.transform.localPosition = position;
            box.AddComponent<BoxCollider>().size = size;
            return box;
        }

        /// <summary>
        /// A menu object with its panel (the part the show and hide tweens move) and buttons.
        /// </summary>
        static T Menu<T>(GameObject menuObject, MenuId id, params MenuButtonId[] buttons) where T : MenuBase
        {
            T menu = menuObject.AddComponent<T>();
            menu.menuId = id;
            menu.panel = Child(menuObject, "Panel");
            menu.visibleScale = Vector3.one;
            menu.hiddenScale = Vector3.zero;
            // Hidden one screen height below, with the height read when the menu is built.
            menu.hiddenPosition = new Vector3(0, -Screen.height, 0);
            foreach (MenuButtonId button in buttons)
            {
                Button<MenuButton>(menu.panel, button);
            }
            return menu;
        }

        static T Button<T>(GameObject parent, MenuButtonId id) where T : MenuButton
        {
            // The object is named after the id's enum name, the same text Click matches.
            T button = Child(parent, id.ToString()).AddComponent<T>();
            button.buttonId = id;
            return button;
        }

        static MenuButton ButtonOf(MenuBase menu, MenuButtonId id)
        {
            // First throws when no button has the id; every call here asks for an id the menu was
            // just built with.
            return menu.panel.GetComponentsInChildren<MenuButton>(true).First(b => b.buttonId == id);
        }

        static UIButton UIButtonOf(MenuBase menu, MenuButtonId id)
        {
            return ButtonOf(menu, id).GetComponent<UIButton>();
        }

        static T Widget<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            // False keeps the child's local position, rotation and scale as they are instead of
            // preserving world values.
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// What the scene's inspector would have set and the code leaves empty: a field of one of
        /// the game's own components gets the scene's one such object (in the scene only, not in a
        /// prefab), a widget or other stand-in component gets a blank placeholder child named after
        /// the field, an array of them eight placeholders (the most bags a game uses).
        /// </summary>
        static void Fill(Component component, bool inScene)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object current = field.GetValue(component);
                // A field already set is left alone; a destroyed Unity object counts as unset.
                if (current != null && !(current is UnityEngine.Object o && !o))
                {
                    continue;
                }
                Type type = field.FieldType;
                Type element = type.IsArray ? type.GetElementType() : type;
                object value = null;
                if (type == typeof(AudioClip))
                {
                    value = AudioClip.Create(field.Name, 0.5f);
                }
                else if (type == typeof(Material))
                {
                    value = new Material((Shader)null) { name = field.Name };
                }
                else if (element == typeof(GameObject) || (typeof(Component).IsAssignableFrom(element) && element.Assembly != typeof(MenuBase).Assembly && !element.IsAbstract))
                {
                    // A menu's widgets sit on its panel, so they hide with it.
                    GameObject parent = component is MenuBase menu && menu.panel != null ? menu.panel : component.gameObject;
                    Func<string, object> make = name => element == typeof(GameObject) ? Child(parent, name) : (object)Child(parent, name).AddComponent(element);
                    if (type.IsArray)
                    {
                        // A fixed eight placeholders, named after the field plus 0 to 7.
                        Array array = Array.CreateInstance(element, 8);
                        for (int i = 0; i < array.Length; i++)
                        {
                            array.SetValue(make(field.Name + i), i);
                        }
                        value = array;
                    }
                    else
                    {
                        value = make(field.Name);
                    }
                }
                else if (inScene && !type.IsArray && typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(MenuBase).Assembly)
                {
                    // The first match among the root objects, inactive ones included. When none is
                    // found the field stays null, and arrays of the game's components are never
                    // filled.
                    value = Engine.RootObjects().SelectMany(g => g.GetComponentsInChildren(type, true)).FirstOrDefault();
                }
                if (value != null)
                {
                    field.SetValue(component, value);
                }
            }
        }
    }
}
