/*
 * In-game HUD showing wind, scores, innings, toss type, messages, the turn timer and per-round bag
 * slots; it also opens the pause menu. Callers push changes through UpdateUIValue, which switches
 * on the value's Type and casts the payload to the matching UIValue<T>, so each Type must be sent
 * with its own payload class. Several updates start coroutines that slide or fade elements back
 * out after a delay. The round-slot methods share a layout of four slots per player, where an
 * index from 4 to 7 addresses the second player's slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace lanvarex.ui
{

    public class GamePanel : MenuBase
    {
        public GameObject weatherDisplay;
        public UILabel windForce;
        public UISprite windDirection;
        public UILabel player1Score;
        public UILabel player2Score;
        /// <summary>
        /// Four labels per player, one per round slot; resetRoundItemScores and setRoundItemScore
        /// index them 0 to 3.
        /// </summary>
        public UILabel[] p1ScoreLabelArray;
        public UILabel[] p2ScoreLabelArray;
        public UILabel p1ScoreLabel;
        public UILabel p2ScoreLabel;
        public UISprite p1ScoreSprite;
        public UISprite p2ScoreSprite;
        public UILabel inningLabel;
        public UISprite inningSprite;
        // Defaults to Player1 and Player2.
        public UILabel player1Name;
        public UILabel player2Name;
        public UILabel scoreLabel;
        public UILabel multiplierLabel;
        /// <summary>
        /// Four sprites per player, recolored and faded per round slot by setRoundItemColor and
        /// setRoundItemAlpha.
        /// </summary>
        public UISprite[] p1ScoreSpriteArray;
        public UISprite[] p2ScoreSpriteArray;
        /// <summary>
        /// Its sprite name is the message string itself, and setMessageSprite resizes it to match
        /// the atlas entry.
        /// </summary>
        public UISprite messageSprite;
        public UILabel tossTypeLabel;
        public UISprite tossTypeSprite;
        /// <summary>
        /// Filled sprite that setTimerLabel drains as the timer value goes from 0 to 1.
        /// </summary>
        public UISprite timerBar; 
        /// <summary>
        /// Must carry both a MenuBase and an EndGamePanel component, since EndGame and the Back
        /// case read them.
        /// </summary>
        public GameObject endGamePanel;
        public UILabel inGameMessageLabel;
        
        /// <summary>
        /// Hidden during the tutorial and shown again for other game types by the GameType update.
        /// </summary>
        public GameObject backButton;

        private void Start()
        {

        }

        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {
            RALRIROUtils.Log("Button Click: " + buttonId, RALRIROColor.green);
            switch (buttonId)
            {
                case MenuButtonId.Back:
                    RALRIROUtils.Log("Button Click: " + buttonId, RALRIROColor.blue);

                    // While the end-game panel is up, Back does nothing, so the pause menu cannot
                    // open over the results.
                    if (!endGamePanel.GetComponent<EndGamePanel>().visible)
                    {
                        RALRIROUtils.Log("Show In-Game Pause Menu", RALRIROColor.green);
                        uiManager.SetActiveMenu(MenuId.Pause);
                    }
                    break;
                case MenuButtonId.InGame_ExitGame:
                    // Unlike Back, this also puts the game into the paused state before the menu
                    // appears.
                    uiManager.PerformAction(GameState.Pause);
                    uiManager.SetActiveMenu(MenuId.Pause);
                    break;
            }
        }

        public override void UpdateUIValue<T>(UIValue<T> uiValue)
        {
            switch (uiValue.Type)
            {
                case UIValueType.Emote:
                    // The emote is created as a child of this panel, and EmoteHandler removes it
                    // three seconds later.
                    EmoteValue emoteValue = (uiValue as UIValue<EmoteValue>).Value;
                    GameObject emoteObject = EmoteFactory.CreateEmote(emoteValue.Emote, this.gameObject);
                    StartCoroutine(EmoteHandler(emoteObject));
                    break;

                case UIValueType.WindForce:
                    UIValue<WindValue> windValue = uiValue as UIValue<WindValue>;
                    // One decimal place, so a speed of 3.46 shows as "3.5".
                    windForce.text = windValue.Value.WindSpeed.ToString("0.0");
                    // The arrow turns 90 degrees one way for wind from the left and 90 degrees the
                    // other way otherwise.
                    windDirection.transform.rotation =
                        windValue.Value.WindIsLeft ? Quaternion.Euler(0, 0, 90) : Quaternion.Euler(0, 0, -90);
                    // After 0.5 seconds the weather display grows to 1.5 scale, holds for 2
                    // seconds and then returns; tutorial games skip this.
                    StartCoroutine(tweenWeatherDisplay(0.5f, 2.0f, 1.5f));
                    break;

                case UIValueType.RemoteWind:
                    UIValue<WindValue> rwindValue = uiValue as UIValue<WindValue>;
                    // Remote wind arrives as a ready-made string and gets no pop-out animation.
                    windForce.text = rwindValue.Value.SWindSpeed;
                    windDirection.transform.rotation =
                        rwindValue.Value.WindIsLeft ? Quaternion.Euler(0, 0, 90) : Quaternion.Euler(0, 0, -90);
                    break;

                case UIValueType.GameType:
                    UIValue<GameTypeValue> gameTypeValue = uiValue as UIValue<GameTypeValue>;
                    RALRIROUtils.Log("gametype: " + gameTypeValue.Value.GameType, RALRIROColor.yellow);
                    // Time Attack is neither online type, so its names are first set to the
                    // defaults and then blanked below.
                    bool isTimeAttack = gameTypeValue.Value.GameType == GameType.TimeAttack;
                    bool isOnline = gameTypeValue.Value.GameType == GameType.Online;
                    bool isFacebook = gameTypeValue.Value.GameType == GameType.OnlineFacebook;

                    // If the game is not Online
                    if (!isOnline && !isFacebook)
                    {
                        // We wont know any names so default to this
                        player1Name.text = "Player1";
                        player2Name.text = "Player2";
                    }
                    // if it is Time Attack
                    if (isTimeAttack)
                    {
                        // Blank out the names, those labels are used for message purposes
                        player1Name.text = string.Empty;
                        player2Name.text = string.Empty;
                    }

                    // GameParams is expected to be a StartGameParams, because its TypeOfGame is
                    // read in the condition below.
                    StartGameParams sgp = GameManager.GameParams as StartGameParams;
                    // Tutorial steps run only when this update carries GameType.Init and the
                    // started game is a tutorial; every other combination restores the back
                    // button.
                    if (gameTypeValue.Value.GameType == GameType.Init && sgp.TypeOfGame == GameType.Tutorial)
                    {
                        if(backButton.activeSelf)
                        {
                            NGUITools.SetActive(backButton, false);
                        }
                        RALRIROUtils.Log("Tutorial State: " + gameTypeValue.Value.TutState, RALRIROColor.white);
                        // Only the wind meter and toss type steps start a tutorial animation;
                        // TouchBag only logs, and BagScores does nothing.
                        switch (gameTypeValue.Value.TutState)
                        {
                            case TutorialState.TouchBag:
                                RALRIROUtils.Log("Bag Touched in GamePanel GameType", RALRIROColor.white);
                                break;
                            case TutorialState.WindMeter:
                                RALRIROUtils.Log("Windmeter Tut State", RALRIROColor.white);
                                TutorialAnimator.Wind2();
                                break;
                            case TutorialState.Tosstypes:
                                RALRIROUtils.Log("Bag TossTypes in GamePanel", RALRIROColor.white);
                                TutorialAnimator.TossType2();
                                break;
                            case TutorialState.BagScores:
                                break;
                        }
                    }
                    else
                    {
                        if(!backButton.activeSelf)
                        {
                            NGUITools.SetActive(backButton, true);
                        }
                    }
                    break;

                case UIValueType.PlayerScores:
                    SetPlayerScores((uiValue as UIValue<PlayerScores>).Value);
                    break;

                case UIValueType.MultiplierScoreLabel:
                    SetMultiplierLabels((uiValue as UIValue<PlayerScores>).Value);
                    break;
                case UIValueType.UIBagColor:
                    UIValue<UIBagColorValue> uiBagColor = uiValue as UIValue<UIBagColorValue>;
                    // The bag color goes both to the player's score sprite and to the round slot
                    // at Index.
                    setScoreSprite(uiBagColor.Value.Player, uiBagColor.Value.Index, uiBagColor.Value.Color);
                    setRoundItemColor(uiBagColor.Value.Player, uiBagColor.Value.Index, uiBagColor.Value.Color);
                    break;
                case UIValueType.UIBagAlpha:
                    UIValue<UIBagColorValue> bagAlphaValue = uiValue as UIValue<UIBagColorValue>;
                    setRoundItemAlpha(bagAlphaValue.Value.Player,bagAlphaValue.Value.Index,bagAlphaValue.Value.Alpha);
                    break;
                case UIValueType.Inning:
                    UIValue<InningValue> iv = uiValue as UIValue<InningValue>;
                    setInningLabel(iv.Value.Inning);
                    break;
                case UIValueType.SetMessage:
                    UIValue<MessageValue> mv = uiValue as UIValue<MessageValue>;
                    setMessageSprite(mv.Value.Message);
                    break;
                case UIValueType.FadeMessage:
                    UIValue<MessageValue> fadeMessageValue = uiValue as UIValue<MessageValue>;
                    autoFadeMessage(fadeMessageValue.Value.Message);
                    break;
                case UIValueType.TossType:
                    RALRIROUtils.Log("TossType update from GamePanel", RALRIROColor.white);
                    UIValue<TossValue> tt = uiValue as UIValue<TossValue>;
                    UpdateTossType(tt.Value.Label, tt.Value.Sprite);
                    break;
                case UIValueType.SetPlayers:
                    UIValue<PlayersValue> players = uiValue as UIValue<PlayersValue>;
                    player1Name.text = players.Value.Player1;
                    player2Name.text = players.Value.Player2;
                    break;
                case UIValueType.EndGame:
                    EndGame();
                    break;
                case UIValueType.ResetRoundScore:
                    resetRoundItemScores();
                    break;
                case UIValueType.SetRoundItemScore:
                    UIValue<ScoreValue> scoreValue = uiValue as UIValue<ScoreValue>;
                    setRoundItemScore(scoreValue.Value.Player, scoreValue.Value.Index, scoreValue.Value.Score);
                    break;
                case UIValueType.Timer:
                    // The timer payload is a bare float, cast straight to UIValue<float>.
                    float time = (uiValue as UIValue<float>).Value;
                    setTimerLabel(time);
                    break;
            }
        }

        IEnumerator EmoteHandler(GameObject emote)
        {
            // Every emote has the same fixed three-second lifetime.
            yield return new WaitForSeconds(3);
            Destroy(emote);
        }

        private void EndGame()
        {
            // MenuBase.Show activates and tweens the panel; setting visible afterwards stops the
            // Back handler from opening the pause menu.
            endGamePanel.GetComponent<MenuBase>().Show();
            endGamePanel.GetComponent<EndGamePanel>().visible = true;
        }

        private void UpdateTossType(string label, string sprite)
        {
            tossTypeLabel.text = label;
            tossTypeSprite.spriteName = sprite;
        }

        public void setMessageSprite(string message)
        {
            messageSprite.spriteName = message;
            // This will fix the center alignment
            // so the text image is drawn at its natural size
            UISpriteData data = messageSprite.GetAtlasSprite();
            // Width and height come from the atlas entry, so the sprite is drawn at that entry's
            // pixel size.
            messageSprite.height = data.height;
            messageSprite.width = data.width;
        }

        /// <summary>
        /// Fades the message in over one second; autoFadeCallback then fades it out after a hold.
        /// </summary>
        public void autoFadeMessage(string message)
        {
            setMessageSprite(message);
            TweenColor.Begin(messageSprite.gameObject, 1.0f, new Color(1f, 1f, 1f, 1.0f));
            StartCoroutine(autoFadeCallback(message,2f,0f));
        }

        /// <summary>
        /// With the defaults, the message is fully shown at 1 second, starts fading at 2 seconds
        /// and is invisible at 3.
        /// </summary>
        IEnumerator autoFadeCallback(string message, float seconds=2f, float alpha = 0f)
        {
            setMessageSprite(message);
            TweenColor.Begin(messageSprite.gameObject, 1.0f, new Color(1f, 1f, 1f, 1.0f));
            yield return new WaitForSeconds(seconds);
            TweenColor.Begin(messageSprite.gameObject, 1.0f, new Color(1f, 1f, 1f, alpha));
        }

        /// <summary>
        /// Tweens the message's alpha to the given value over one second.
        /// </summary>
        public void fadeMessage(float alpha, float seconds)
        {
            TweenColor.Begin(messageSprite.gameObject, 1.0f, new Color(1f, 1f, 1f, alpha));
        }

        public void setInningLabel(int inning)
        {
            Debug.Log("[RALRIRO-Log] Set inning Label");
            // Two digits, so inning 3 shows as "03".
            inningLabel.text = inning.ToString("00");
            StartCoroutine(tweenInningOut(0.25f,3f));
        }

        /// <summary>
        /// Slides the inning badge in after inSeconds and back out after outSeconds more;
        /// setInningLabel passes 0.25 and 3.
        /// </summary>
        IEnumerator tweenInningOut(float inSeconds, float outSeconds)
        {
            yield return new WaitForSeconds(inSeconds);
            TweenPosition.Begin(inningSprite.gameObject, 0.5f, new Vector3(132, -290));
            yield return new WaitForSeconds(outSeconds);
            TweenPosition.Begin(inningSprite.gameObject, 0.5f, new Vector3(132, -427));
        }

        IEnumerator tweenWeatherDisplay(float inSeconds, float outSeconds, float scale)
        {
            // The game type is read once, when the coroutine starts and before any waiting.
            StartGameParams sgp = GameManager.GameParams as StartGameParams;

            if (sgp.TypeOfGame != GameType.Tutorial)
            {
                yield return new WaitForSeconds(inSeconds);
                // Moves with EaseInOut while scaling up; both tweens take 0.25 seconds.
                TweenPosition tp = TweenPosition.Begin(weatherDisplay.gameObject, 0.25f, new Vector3(0, 586));
                tp.method = UITweener.Method.EaseInOut;
                TweenScale.Begin(weatherDisplay.gameObject, 0.25f, new Vector3(scale, scale, scale));
                yield return new WaitForSeconds(outSeconds);
                // Returns the display to its resting position and unit scale after the hold.
                TweenPosition.Begin(weatherDisplay.gameObject, 0.25f, new Vector3(132, 663));
                TweenScale.Begin(weatherDisplay.gameObject, 0.25f, new Vector3(1f, 1f, 1f));
            }

        }

        private void SetPlayerScores(PlayerScores playerScores)
        {
            // Any PlayerNumber other than One or Two leaves both labels unchanged.
            switch (playerScores.Player)
            {
                case PlayerNumber.One:
                    player1Score.text = playerScores.DisplayScore.ToString();
                    break;
                case PlayerNumber.Two:
                    player2Score.text = playerScores.DisplayScore.ToString();
                    break;
            }
        }

        public void setScoreSprite(int player, int index, Color color)
        {
            // Player 1 colors the first sprite, and any other player value colors the second.
            if (player == 1)
                p1ScoreSprite.color = color;
            else
                p2ScoreSprite.color = color;
        }

        public void SetMultiplierLabels(PlayerScores playerScores)
        {
            scoreLabel.text = playerScores.DisplayScore.ToString();
            // The multiplier gets an x prefix, so 3 shows as "x3".
            multiplierLabel.text = "x" + playerScores.Multiplier.ToString();
        }

        /// <summary>
        /// Index 5 from player 1 becomes index 1 with player 2, so it recolors
        /// p2ScoreSpriteArray[1]; indices 0 to 3 keep the given player.
        /// </summary>
        public void setRoundItemColor(int player, int index, Color color)
        {
            // index can be greater than our array size
            if (index > 3) { index -= 4; player = 2; };
            if (player == 1)
                p1ScoreSpriteArray[index].color = color;
            else
                p2ScoreSpriteArray[index].color = color;
        }

        /// <summary>
        /// Uses the same index folding as setRoundItemColor, applied to the slot sprite's alpha.
        /// </summary>
        public void setRoundItemAlpha(int player, int index, float alpha)
        {
            // index can be greater than our array size
            if (index > 3) { index -= 4; player = 2; };
            if (player == 1)
                p1ScoreSpriteArray[index].alpha = alpha;
            else
                p2ScoreSpriteArray[index].alpha = alpha;
        }

        public void setTimerLabel(float time)
        {
             // Mathf.Lerp clamps time to 0..1, so 0.25 leaves the bar three-quarters full and any
             // value above 1 empties it.
             timerBar.fillAmount = Mathf.Lerp(1.0f,0.0f,time); 
        }

        public void resetRoundItemScores()
        {
            // Hides the labels rather than clearing their text; both arrays need at least four
            // entries.
            for (int i = 0; i < 4; i++)
            {
                p1ScoreLabelArray[i].alpha = 0;
                p2ScoreLabelArray[i].alpha = 0;
            }
        }

        /// <summary>
        /// Here player 0 selects the first player's labels and any other value selects the second;
        /// after folding, index 6 from player 0 becomes slot 2 of the second player. A score of 0
        /// hides its label, and any other score shows it.
        /// </summary>
        public void setRoundItemScore(int player, int index, int score)
        {
            // index can be greater than our array size
            if (index > 3) { index -= 4; player = 2; };
            if (player == 0)
            {
                p1ScoreLabelArray[index].text = score.ToString();
                if (score == 0)
                    p1ScoreLabelArray[index].alpha = 0f;
                else
                    p1ScoreLabelArray[index].alpha = 1.0f;
            }
            else
            {
                p2ScoreLabelArray[index].text = score.ToString();
                if (score == 0)
                    p2ScoreLabelArray[index].alpha = 0f;
                else
                    p2ScoreLabelArray[index].alpha = 1.0f;
            }
        }

    }
}
