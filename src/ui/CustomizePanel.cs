/*
 * Runs the customization menu: each of two players picks a bag colour with a hue slider and a
 * shade slider, and a scrolling grid of boards can be bought with in-game currency or selected.
 * Start wires every grid button to this panel, labels each one SELECT or BUY, asks for the saved
 * customization and pushes the current bag colours. Stored values come back through UpdateUIValue.
 * Board choices go through selectedBoard into updateBoardAndBag, which sets the board material and
 * the preset slider values. SetBagColors turns slider values into colours for the game and the
 * preview sprites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace lanvarex.ui
{
    public class CustomizePanel : MenuBase
    {
        public UISlider player1ColorSlider;
        public UISlider player2ColorSlider;
        public UISlider player1ShadeSlider;
        public UISlider player2ShadeSlider;
        public UISprite player1ShadeSliderForeground;
        public UISprite player2ShadeSliderForeground;

        public UISprite player1ShadeSliderBackground;
        public UISprite player2ShadeSliderBackground;
        public UISprite player1CornholeSprite;
        public UISprite player2CornholeSprite;
        Color bag1Color;
        Color bag2Color;

        public GameObject buyBagsButton;

        public GameObject boardGrid;
        public GameObject boardSurface;
        public UIScrollView boardPanel;
        /// <summary>
        /// Name of the board in use. It is upper-cased when set by updateBoardAndBag and kept as
        /// given when copied from a CustomizeValue. It is saved on Back and used to find the board
        /// to scroll to.
        /// </summary>
        string currentSelectedBoard;

        /// <summary>
        /// One material per board. updateBoardAndBag puts the chosen one on boardSurface's
        /// Renderer.
        /// </summary>
        public Material matPLAIN;
        public Material matACO;
        public Material matRALRIRO;
        public Material matARROWS;
        public Material matBLACKANDRED;
        public Material matCAMO;
        public Material matBLUEFLAME;
        public Material matREDFLAME;
        public Material matHD;
        public Material matMERICA;

        /// <summary>
        /// Built once by getStringToInt and shared by every instance. It maps upper-case board
        /// names to the case numbers in updateBoardAndBag.
        /// </summary>
        static Dictionary<string, int> boardIndexes = null;

        /***************************************************
         *  Functional methods
         **************************************************/
        /// <summary>
        /// Start the specified method.
        /// </summary>
        private void Start()
        {
            NGUITools.SetActive(gameObject, true);
            // Buttons are wired and labelled before anything selects a board, since selectedBoard
            // relabels a button it finds by name.
            UpdateBoardButtons();

            uiManager.PerformAction(CustomizeAction.RetrieveCustomization);
            // Pushes colours from whatever values the sliders hold once the retrieve request has
            // been made.
            SetBagColors();

            UpdateBuyCustomBagColorButton();
        }

        /// <summary>
        /// Handle a click on a button within this menu
        /// </summary>
        /// <param name='buttonId'>
        /// Which button ID was clicked on 
        /// </param>
        /// <param name='button'>
        /// The actual game object which was clicked on
        /// </param>
        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {

            Debug.Log("[ralriro] Received click CustomizePanel: " + buttonId + " : " + button);

            switch (buttonId)
            {
                // The slider values are read after Back and hold whatever the sliders currently
                // show. BoardName is null if no board was ever selected or loaded.
                case MenuButtonId.Customize_Back:
                    uiManager.Back();
                    //Store the result of the most recent customization
                    uiManager.PerformAction(CustomizeAction.StoreCustomization, new CustomizeActionParams()
                    {
                        Player1Color = player1ColorSlider.value,
                        Player1Shade = player1ShadeSlider.value,
                        Player2Color = player2ColorSlider.value,
                        Player2Shade = player2ShadeSlider.value,
                        BoardName = currentSelectedBoard
                    });
                    break;
                case MenuButtonId.Customize_BuyBoard:
                    // button.name holds the board name before its first underscore. buyBoard
                    // chooses between select and purchase from the button's label.
                    Debug.Log("[ralriro] called  buyboard: " + button.name);
                    buyBoard(button.name,button);
                    break;
                case MenuButtonId.Customize_BuyBagColors:
                    // Only hides the buy-bags button. No currency is checked or spent here.
                    buyBags();
                    break;
            }
        }

        /// <summary>
        /// Turns both players' slider pairs into colours and sends them with a SetBagColors action.
        /// It then runs the four slider handlers so the preview sprites and shade-slider tints
        /// match.
        /// </summary>
        public void SetBagColors()
        {
            // Hue is the color slider times 359 degrees at saturation 0.8, and brightness is
            // (shade + 0.4) / 1.4. So shade 0 gives about 0.29 and shade 1 gives 1. For example,
            // color 0.5 and shade 1 give hue 179.5, which is roughly RGB (0.2, 1, 0.99).
            Color P1Color;
            // A color slider exactly at 1 means grey. Saturation 0 makes ColorFromHSV return the
            // brightness in all three channels.
            if (player1ColorSlider.value == 1f)
            {
                //If slider values are at max, desaturate all colors
                P1Color = ColorFromHSV(0f, 0f, (player1ShadeSlider.value + 0.4f) / 1.4f, 1f);
            }
            else
            {
                //If slider values are not at max, use the proper color
                P1Color = ColorFromHSV(player1ColorSlider.value * 359f, 0.8f, (player1ShadeSlider.value + 0.4f) / 1.4f, 1f);
            }

            Color P2Color;
            if (player2ColorSlider.value == 1f)
            {
                //If slider values are at max, desaturate all colors
                P2Color = ColorFromHSV(0f, 0f, (player2ShadeSlider.value + 0.4f) / 1.4f, 1f);
            }
            else
            {
                //If slider values are not at max, use the proper color
                P2Color = ColorFromHSV(player2ColorSlider.value * 359f, 0.8f, (player2ShadeSlider.value + 0.4f) / 1.4f, 1f);
            }
            uiManager.PerformAction(CustomizeAction.SetBagColors, new CustomizeActionParams()
            {
                P1Color = P1Color,
                P2Color = P2Color
            }
                                   );
            // Refreshes the previews from the same slider values.
            OnP1ColorSliderChange(player1ColorSlider.value);
            OnP1ShadeSliderChange(player1ShadeSlider.value);
            OnP2ColorSliderChange(player2ColorSlider.value);
            OnP2ShadeSliderChange(player2ShadeSlider.value);
        }
        /// <summary>
        /// Accepts two kinds of value. A CustomizeValue carries saved settings or the UPDATE
        /// request, and a CustomizePurchaseValue arrives after a purchase. Each as-cast needs T to
        /// match its type.
        /// </summary>
        public override void UpdateUIValue<T>(UIValue<T> uiValue)
        {

            UIValueType type = uiValue.Type;

            switch (type)
            {
                case UIValueType.CustomizeValue:
                    CustomizeValue customizeValue = (uiValue as UIValue<CustomizeValue>).Value;
                    // "UPDATE" is a request, not a board name. It only reapplies the current
                    // board's material to a freshly fetched board surface.
                    if (customizeValue.BoardName == "UPDATE")
                    {
                        updateBoard();
                    }
                    else
                    {

                        // The sliders are set before SetBagColors so that the colours it pushes
                        // are the saved ones.
                        currentSelectedBoard = customizeValue.BoardName;
                        player1ColorSlider.value = customizeValue.Player1Color;
                        player1ShadeSlider.value = customizeValue.Player1Shade;
                        player2ColorSlider.value = customizeValue.Player2Color;
                        player2ShadeSlider.value = customizeValue.Player2Shade;
                        // updateBags false only moves the in-use labels. Passing true would
                        // overwrite the saved slider values with the board's preset bag colours.
                        selectedBoard(customizeValue.BoardName, false);
                        SetBagColors();
                    }
                    break;
                case UIValueType.UpdateCustomizePurchases:
                    CustomizePurchaseValue boardPurchase = (uiValue as UIValue<CustomizePurchaseValue>).Value;
                    Debug.Log("[ralriro] purchase: " + boardPurchase.ProductName);
                    CustomizePurchase(boardPurchase);
                    break;
            }

        }

        /// <summary>
        /// A bag purchase refreshes the buy-bags button. A board purchase selects the bought board
        /// along with its preset bag colours.
        /// </summary>
        private void CustomizePurchase(CustomizePurchaseValue purchase)
        {
            
            switch (purchase.PurchaseItem)
            {
                case CustomizePurchaseType.CustomizeBags:
                        UpdateBuyCustomBagColorButton();
                    break;
                case CustomizePurchaseType.CustomBoard:
                        selectedBoard(purchase.ProductName);
                    break;
            }
        }

        /// <summary>
        /// Acts on the button's label text, ignoring case. SELECT equips the board, BUY tries to
        /// pay for it, and any other text does nothing.
        /// </summary>
        private void buyBoard(string boardName, GameObject button)
        {
            // Keeps the part before the first underscore, so a button named CAMO_Button gives
            // CAMO. A name with no underscore is used whole.
            string[] list = boardName.Split("_".ToCharArray());
            string name = list[0];
            Debug.Log("[ralriro] unityeditor buyboard - selectedboard(name): " + name);
            //if the string is equal to SELECT, than this button is an indication to select or equip the board
            if (button.GetComponentInChildren<UILabel>().text.ToUpper() == "SELECT")
            {
                Debug.Log("[ralriro] select clicked in buyboard - selectedboard(name): " + name);
                selectedBoard(name);
            }
            //if the string is buy, the click should attempt a purchase
            else if (button.GetComponentInChildren<UILabel>().text.ToUpper() == "BUY")
            {
                Debug.Log("[ralriro] buyboard - purchaseboard(name): " + name);
                CurrencyManager currencyManager = new CurrencyManager();
                PurchaseManager purchaseManager = new PurchaseManager();
                // The board's cost from PurchaseManager is charged only if
                // CurrencyManager.Validate accepts it. Otherwise the click does nothing.
                int cost = purchaseManager.BoardCost(name);
                if (currencyManager.Validate(cost))
                {
                    currencyManager.DecrementCurrency(cost);
                    // Stores an owned flag under IAP_ plus the board name as given, before
                    // selecting. selectedBoard then relabels the matching NAME_Button to SELECT.
                    ObscuredPrefs.SetInt("IAP_" + name, 1);
                    selectedBoard(name);
                }
            };

        }
        public void buyBags()
        {
            NGUITools.SetActive(buyBagsButton, false);
        }

        /// <summary>
        /// Tints player 1's preview sprite and both shade-slider sprites for a new hue value. The
        /// shade sprites use full brightness, so they show the pure hue.
        /// </summary>
        public void OnP1ColorSliderChange(float val)
        {
            if (val == 1f)
            {
                // In the grey branch the hue argument 1 has no effect, because saturation 0 makes
                // ColorFromHSV return before using it. The shade sprites turn white.
                player1CornholeSprite.color = ColorFromHSV(1f, 0f, (player1ShadeSlider.value + 0.4f) / 1.4f, 1f);
                player1ShadeSliderForeground.color = ColorFromHSV(1f, 0f, 1f, 1f);

                player1ShadeSliderBackground.color = ColorFromHSV(1f, 0f, 1f, 1f);
            }
            else
            {
                player1CornholeSprite.color = ColorFromHSV(val * 359f, 0.8f, (player1ShadeSlider.value + 0.4f) / 1.4f, 1f);
                player1ShadeSliderForeground.color = ColorFromHSV(val * 359f, 0.8f, 1f, 1f);

                player1ShadeSliderBackground.color = ColorFromHSV(val * 359f, 0.8f, 1f, 1f);
            }
        }

        /// <summary>
        /// Only the preview sprite depends on shade. The hue and the grey rule come from the
        /// current color slider.
        /// </summary>
        public void OnP1ShadeSliderChange(float val)
        {
            if (player1ColorSlider.value == 1f)
            {
                player1CornholeSprite.color = ColorFromHSV(0f, 0f, (val + 0.4f) / 1.4f, 1f);
            }
            else
            {
                player1CornholeSprite.color = ColorFromHSV(player1ColorSlider.value * 359f, 0.8f, (val + 0.4f) / 1.4f, 1f);
            }
        }

        /// <summary>
        /// Same as OnP1ColorSliderChange, for player 2's sprites.
        /// </summary>
        public void OnP2ColorSliderChange(float val)
        {
            if (val == 1f)
            {
                player2CornholeSprite.color = ColorFromHSV(1f, 0f, (player2ShadeSlider.value + 0.4f) / 1.4f, 1f);
                player2ShadeSliderForeground.color = ColorFromHSV(1f, 0f, 1f, 1f);

                player2ShadeSliderBackground.color = ColorFromHSV(1f, 0f, 1f, 1f);
            }
            else
            {
                player2CornholeSprite.color = ColorFromHSV(val * 359f, 0.8f, (player2ShadeSlider.value + 0.4f) / 1.4f, 1f);
                player2ShadeSliderForeground.color = ColorFromHSV(val * 359f, 0.8f, 1f, 1f);

                player2ShadeSliderBackground.color = ColorFromHSV(val * 359f, 0.8f, 1f, 1f);
            }
        }

        /// <summary>
        /// Player 2 twin of OnP1ShadeSliderChange.
        /// </summary>
        public void OnP2ShadeSliderChange(float val)
        {
            if (player2ColorSlider.value == 1f)
            {
                player2CornholeSprite.color = ColorFromHSV(0f, 0f, (val + 0.4f) / 1.4f, 1f);
            }
            else
            {
                player2CornholeSprite.color = ColorFromHSV(player2ColorSlider.value * 359f, 0.8f, (val + 0.4f) / 1.4f, 1f);
            }
        }
        /// <summary>
        /// HSV to RGB conversion with h in degrees and s, v and a in 0..1. h / 60 picks one of six
        /// sectors, and diff is the position within it. For example, h = 90 gives sector 1 with
        /// diff 0.5.
        /// </summary>
        public Color ColorFromHSV(float h, float s, float v, float a = 1f)
        {
            // Zero saturation is grey, so h is ignored.
            if (s == 0)
                return new Color(v, v, v, a);

            h /= 60f;
            int i = (int)h;
            float diff = h - i;
            // p, q and t are the low, falling and rising channel levels for this sector. With v 1,
            // s 0.8 and diff 0.5 they are 0.2, 0.6 and 0.6.
            float p = v * (1.0f - s);
            float q = v * (1.0f - (s * diff));
            float t = v * (1.0f - (s * (1.0f - diff)));

            Color output = new Color(0, 0, 0, a);

            switch (i)
            {
                case 0:
                    output.r = v;
                    output.g = t;
                    output.b = p;
                    break;

                case 1:
                    output.r = q;
                    output.g = v;
                    output.b = p;
                    break;

                case 2:
                    output.r = p;
                    output.g = v;
                    output.b = t;
                    break;

                case 3:
                    output.r = p;
                    output.g = q;
                    output.b = v;
                    break;

                case 4:
                    output.r = t;
                    output.g = p;
                    output.b = v;
                    break;

                // Sector 5 (h from 300 to under 360) lands here. Callers in this class pass hues
                // below 359, so no higher sector reaches this branch from them.
                default:
                    output.r = v;
                    output.g = p;
                    output.b = q;
                    break;
            }
            return output;
        }

        /// <summary>
        /// Always hides the buy-bags button, whatever was purchased.
        /// </summary>
        private void UpdateBuyCustomBagColorButton()
        {
            NGUITools.SetActive(buyBagsButton, false);
        }

        /// <summary>
        /// Wires every UIButton under boardGrid to send Customize_BuyBoard clicks to this panel,
        /// and labels each one by ownership.
        /// </summary>
        private void UpdateBoardButtons()
        {
            UIButton[] buttons = boardGrid.GetComponentsInChildren<UIButton>();
            PurchaseManager purchaseMan = new PurchaseManager();
            //Iterate through all the boards in the grid
            foreach (UIButton b in buttons)
            {
                // A MenuButton is added on each call to this method, and Start is its only caller
                // here.
                b.gameObject.AddComponent<MenuButton>();
                b.gameObject.GetComponent<MenuButton>().menu = this;
                b.gameObject.GetComponent<MenuButton>().buttonId = MenuButtonId.Customize_BuyBoard;
                Debug.Log("[ralriro] Button menu: " + b.gameObject.GetComponent<MenuButton>().menu);
                string[] list = b.gameObject.name.Split("_".ToCharArray());
                string bn = list[0];

                // && binds tighter than ||. A name starting with * counts as owned, and any other
                // name, even an empty one, is passed to PurchaseManager.Validate.
                if (bn.Length > 0 && bn[0] == '*' || purchaseMan.Validate(bn))
                {
                    b.GetComponentInChildren<UILabel>().text = "SELECT";
                }
                else
                {

                    b.GetComponentInChildren<UILabel>().text = "BUY";
                }
            }
            

        }
        //Maps board names to their index
        static Dictionary<string, int> getStringToInt()
        {
            // Created on the first call. Later calls return the same dictionary.
            if (boardIndexes == null)
                boardIndexes = new Dictionary<string, int> {
        { "PLAIN", 0 },
        { "ACO", 1 },
        { "*RALRIRO", 2 },
        { "ARROWS", 3 },
        { "HD", 4 },
        { "BLUEFLAME", 5 },
        { "CAMO", 6 },
        { "MERICA", 7 },
        { "BLACKANDRED", 8 }
    };
            return boardIndexes;
        }
        /// <summary>
        /// Equips a board by name. It hides the in-use label on every object tagged selected_board,
        /// shows NAME_Label and sets NAME_Button's label to SELECT. Unless updateBags is false, it
        /// also applies the board's material and preset bag colours.
        /// </summary>
        public void selectedBoard(string name, bool updateBags = true)
        {
            //Mark the current board being used as not in use
            GameObject[] c = GameObject.FindGameObjectsWithTag("selected_board");
            foreach (GameObject go in c)
            {
                go.GetComponent<UILabel>().enabled = false;
            }

            //Mark the current board being looked at as in use - the label appears in the center of the prefab
            GameObject labelGo = GameObject.Find((name.ToUpper()) + "_Label");
            Debug.Log("[ralriro] labelGo: " + labelGo);
            // Missing objects are skipped, so an unknown name only clears the in-use labels. With
            // updateBags set, it then falls back to the PLAIN material and presets.
            if (labelGo)
            {
                UILabel labelControl = labelGo.GetComponent<UILabel>();

                if (labelControl)
                {
                    labelControl.enabled = true;
                }
            }

            //Mark the equip text as equipped
            GameObject buttonControl = GameObject.Find((name.ToUpper()) + "_Button");
            if (buttonControl)
            {
                UILabel labelControl = buttonControl.GetComponentInChildren<UILabel>();
                if (labelControl)
                {
                    labelControl.text = "SELECT";
                }
            }

            // initialize is passed as false so that the material and presets are applied.
            if (updateBags)
            {
                updateBoardAndBag(name, false);
            }
        }

        /// <summary>
        /// With initialize false, maps the name to a board index and sets boardSurface's material,
        /// plus the board's preset slider values when setBags is true. In every case it then
        /// records the upper-cased name as current and scrolls the grid to it.
        /// </summary>
        private void updateBoardAndBag(string name, bool initialize = true, bool setBags = true)
        {
            name = name.ToUpper();

            float player1Color = 0f;
            float player1Shade = 0f;
            float player2Color = 0f;
            float player2Shade = 0f;

            if (!initialize)
            {
                int boardIndex;
                // Unknown names become -1 and take the default branch, which matches PLAIN.
                if (!getStringToInt().TryGetValue(name, out boardIndex))
                {
                    boardIndex = -1;
                }

                switch (boardIndex)
                {
                    //PLAIN
                    case 0:
                        // Each material change is wrapped so that a missing boardSurface or
                        // Renderer is logged and the bag presets are still applied.
                        try
                        {
                            boardSurface.GetComponent<Renderer>().material = matPLAIN;
                        }
                        catch (Exception e)
                        {
                            RALRIROUtils.Log("Could not find board Surface: " + e.Message, RALRIROColor.white);
                        }
                        player1Color = 0.0f;
                        player1Shade = 0.636f;

                        player2Color = 0.636f;
                        player2Shade = 0.636f;
                        break;

                    //ACO
                    case 1:
                        try
                        {
                            boardSurface.GetComponent<Renderer>().material = matACO;
                        }
                        catch (Exception e)
                        {
                            RALRIROUtils.Log("Could not find board Surface: " + e.Message, RALRIROColor.red);
                        }
                        player1Color = 0.59f;
                        player1Shade = 0.98f;

                        player2Color = 0.97f;
                        player2Shade = 0.89f;
                        break;

                    //*RALRIRO
                    case 2:
                        try
                        {
                            boardSurface.GetComponent<Renderer>().material = matRALRIRO;
                        }
                        catch (Exception e)
                        {
                            RALRIROUtils.Log("Could not find board Surface: " + e.Message, RALRIROColor.red);
                        }
                        player1Color = 0.039f;
                        player1Shade = 0.97f;

                        // Color 1 selects the grey rule in SetBagColors, and shade 0 gives the
                        // darkest grey, brightness 0.4 / 1.4, about 0.29.
                        player2Color = 1f;
                        player2Shade = 0.0f;
                        break;

                    //ARROWS
                    case 3:
                        try
                        {
                            boardSurface.GetComponent<Renderer>().material = matARROWS;
                        }
                        catch (Exception e)
                        {
                            RALRIROUtils.Log("Could not find board Surface: " + e.Message, RALRIROColor.white);
                        }
                        player1Color = 0.039f;
                        player1Shade = 0.97f;

                        player2Color = 1f;
                        player2Shade = 0.0f;
                        break;

                    //HD
                    case 4:
                        try
                        {
                            boardSurface.GetComponent<Renderer>().material = matHD;
                        }
                        catch (Exception e)
                        {
                            RALRIROUtils.Log("Could not find board Surface: " + e.Message, RALRIROColor.white);
                        }
                        player1Color = 0.039f;
                        player1Shade = 0.97f;

                        player2Color = 1f;
                        player2Shade = 0.0f;
                        break;

                    //BLUEFLAME
                    case 5:
                        try
                        {
                            boardSurface.GetComponent<Renderer>().material = matBLUEFLAME;
                        }
                        catch (Exception e)
                        {
                            RALRIROUtils.Log("Could not find board Surface: " + e.Message, RALRIROColor.white);
                        }
                        player1Color = 0.592f;
                        player1Shade = 0.36f;

                        player2Color = 1f;
                        player2Shade = 1f;
                        break;

                    //CAMO
                    case 6:
                        try
                        {
                            boardSurface.GetComponent<Renderer>().material = matCAMO;
                        }
                        catch (Exception e)
                        {
                            RALRIROUtils.Log("Could not find board Surface: " + e.Message, RALRIROColor.white);
                        }
                        player1Color = 0.039f;
                        player1Shade = 0.97f;

                        player2Color = 1f;
                        player2Shade = 0.0f;
                        break;

                    //MERICA
                    case 7:
                        try
                        {
                            boardSurface.GetComponent<Renderer>().material = matMERICA;
                        }
                        catch (Exception e)
                        {
                            RALRIROUtils.Log("Could not find board Surface: " + e.Message, RALRIROColor.white);
                        }
                        player1Color = 0.983f;
                        player1Shade = 0.7f;

                        player2Color = 0.592f;
                        player2Shade = 0.36f;
                        break;

                    //BLACKANDRED
                    case 8:
                        try
                        {
                            boardSurface.GetComponent<Renderer>().material = matBLACKANDRED;
                        }
                        catch (Exception e)
                        {
                            RALRIROUtils.Log("Could not find board Surface: " + e.Message, RALRIROColor.white);
                        }
                        player1Color = 0.983f;
                        player1Shade = 0.7f;

                        player2Color = 1f;
                        player2Shade = 0.0f;
                        break;

                    //NO MATCH
                    default:
                        // Same material and presets as PLAIN.
                        try
                        {
                            boardSurface.GetComponent<Renderer>().material = matPLAIN;
                        }
                        catch (Exception e)
                        {
                            RALRIROUtils.Log("Could not find board Surface: " + e.Message, RALRIROColor.white);
                        }
                        player1Color = 0.0f;
                        player1Shade = 0.636f;

                        player2Color = 0.636f;
                        player2Shade = 0.636f;
                        break;
                }

                // updateBoard passes false here, so a surface refresh leaves the players' chosen
                // colours alone.
                if (setBags)
                {
                    setBagsForBoard(player1Color, player1Shade, player2Color, player2Shade);
                }
            }

            // Stored upper-cased, so later lookups and the saved BoardName use the upper-case
            // form.
            currentSelectedBoard = name;

            updateSelectedBoardPosition();
        }

        /// <summary>
        /// Takes the board surface object from GameSceneManager, then reapplies the current board's
        /// material without touching the bag sliders.
        /// </summary>
        public void updateBoard()
        {
            boardSurface = GameSceneManager.boardSurface;
            updateBoardAndBag(currentSelectedBoard, false, false);
        }

        /// <summary>
        /// Looks up a GameObject named exactly currentSelectedBoard. If one exists, it passes the
        /// negative of that object's world x to the board scroll view's MoveAbsolute.
        /// </summary>
        public void updateSelectedBoardPosition()
        {
            //Find the selected board and set the snapback to that point
            GameObject obj = GameObject.Find(currentSelectedBoard);
            if (obj)
            {
                boardPanel.MoveAbsolute(new Vector3(-obj.transform.position.x, 0f, 0f));
            }
        }
        /// <summary>
        /// Sets each player's two sliders to a board's preset values, then recomputes and sends the
        /// bag colours.
        /// </summary>
        private void setBagsForBoard(float h1, float s1, float h2, float s2)
        {
            player1ColorSlider.value = h1;
            player2ColorSlider.value = h2;

            player1ShadeSlider.value = s1;
            player2ShadeSlider.value = s2;
            SetBagColors();
        }
    }
}
