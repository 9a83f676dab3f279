/*
 * Turns a player's swipe on the current bag into a physics throw, and also throws for the computer
 * opponent using a randomized tactic. EnableBag supplies the bag, gives its BagDetector the
 * managers and makes it kinematic. A touch-down on that bag starts a toss line, drags feed the
 * line, and on release its length and sideways offset become a relative force before the game
 * state moves to BagThrown and the detector's stop check starts. Double-tapping the bag switches
 * between drive and loft, which changes the force direction and multiplier. Managers are copied
 * from ralriroCore in Awake, and the gesture handlers are live only between OnEnable and
 * OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace lanvarex
{
    public class BagToss : MonoBehaviour
    {
        /// <summary>
        /// Source of the game, sound, account and UI managers that Awake caches.
        /// </summary>
        public RALRIROCore ralriroCore;

        // tuning
        private const int MAX_FORCE = 350;
        /// <summary>
        /// Swipe length limits are these fractions of the bag-to-board screen height measured at
        /// touch-down. For a 200-pixel gap, a swipe must reach 150 pixels, and the line gets a
        /// 600-pixel maximum.
        /// </summary>
        private const float MIN_DISTANCE_MULTIPLIER = 0.75f;
        private const float MAX_DISTANCE_MULTIPLIER = 3.0f;

        private TossLine tossLine;
        private GameObject currentItem;
        /// <summary>
        /// isDriver chooses the drive toss over the loft. bagReady is set by EnableBag and cleared
        /// by a throw, disableBag or ForfeitTurn; it gates both starting a line and switching toss
        /// type.
        /// </summary>
        public bool isDriver, bagReady;

        private GameManager gameManager;
        private SoundManager soundManager;
        private AccountManager accountManager;
        private ui.UIManager uiManager;

        public GameObject board;
        public Vector3 cameraStartPosition;
        public bool advancedSwipe;

        /// <summary>
        /// Per-axis range of the AI's random aim error, divided by AIDifficultyLevel so higher
        /// levels scatter less. Only x and z are read.
        /// </summary>
        public Vector3 AIRandomSpread = new Vector3(80f, 80f, 80f);
        public float forceModifier = 10f;
        public float angleModifier = 0.001f;
        /// <summary>
        /// Lets the tutorial's toss-type step go to the UI only on the first qualifying double-tap.
        /// </summary>
        private bool allowTutClick = true;

        /// <summary>
        /// Applied to thrown bags through their ConstantForce at twice this value, and subtracted
        /// from the AI's sideways force.
        /// </summary>
        public Vector3 WindForce { set; get; }
        public int AIDifficultyLevel { set; get; }
        public int aiPersonalityTactic { set; get; }
        /// <summary>
        /// Master switch for the player gesture handlers; while false, touches, releases, drags and
        /// double-taps are ignored.
        /// </summary>
        public bool TouchEnabled { set; get; }

        public BagToss()
        {
            // Default difficulty, kept when the scene is not one of the three that
            // WaitThenThrowWithAI gives a fixed level.
            this.AIDifficultyLevel = 2;
        }

        /// <summary>
        /// ralriroCore must be assigned before Awake, or every cached manager is null.
        /// </summary>
        private void Awake()
        {
            this.gameManager = this.ralriroCore.gameManager;
            this.soundManager = this.ralriroCore.soundManager;
            this.accountManager = this.ralriroCore.accountManager;
            this.uiManager = this.ralriroCore.uiManager;
        }

        // Use this for initialization
        private void Start()
        {
            // Clears the follow target so the camera starts stationary.
            Camera.main.GetComponent<SmoothFollow>().target = null;
        }

        #region gesture recognizer/touch handler functions

        /// <summary>
        /// Mouse button events go to the same handlers as touches. The toss line is created here,
        /// alongside the subscriptions of the handlers that use it.
        /// </summary>
        void OnEnable()
        {
            // gestures
            Gesture.onTouchE += OnTouch;
            Gesture.onMouse1E += OnTouch;
            Gesture.onTouchDownE += OnTouchDown;
            Gesture.onMouse1DownE += OnTouchDown;
            Gesture.onTouchUpE += OnTouchUp;
            Gesture.onMouse1UpE += OnTouchUp;
            Gesture.onMultiTapE += OnMultiTap;

            this.tossLine = new TossLine();
        }

        void OnDisable()
        {
            // The null check guards the reset in case the line was never created.
            if (this.tossLine != null)
            {
                this.tossLine.Reset();
            }

            // gestures
            Gesture.onTouchE -= OnTouch;
            Gesture.onMouse1E -= OnTouch;
            Gesture.onTouchDownE -= OnTouchDown;
			Gesture.onMouse1DownE -= OnTouchDown;
			Gesture.onTouchUpE -= OnTouchUp;
			Gesture.onMouse1UpE -= OnTouchUp;
			Gesture.onMultiTapE -= OnMultiTap;
		}

        /// <summary>
        /// Raises the multi tap event, for switching toss types
        /// </summary>
        /// <param name="tap">Tap.</param>
        void OnMultiTap(Tap tap)
        {
            // The toss type flips only when there is a bag, touch is enabled, the ray hits that
            // bag's own transform and the bag is still ready.
            if (this.currentItem && this.TouchEnabled)
            {
                Ray ray = Camera.main.ScreenPointToRay(tap.pos);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                {
                    if (hit.transform == this.currentItem.transform)
                    {
                        if (this.bagReady)
                        {
                            this.isDriver = !this.isDriver;
                            var sgp = GameManager.GameParams as StartGameParams;

                            if (sgp.TypeOfGame == GameType.Tutorial)
                            {
                                if (allowTutClick)
                                {
                                    this.uiManager.UpdateUIValue(new ui.UIValue<ui.GameTypeValue>
                                    {
                                        Type = ui.UIValueType.GameType,
                                        Value = new ui.GameTypeValue
                                        {
                                            TutState = TutorialState.Tosstypes
                                        }
                                    });
                                    this.allowTutClick = false;
                                }
                            }

                            // Pushes the matching label and sprite to the UI so the display
                            // follows isDriver.
                            this.UpdateTossType();
                        }
                    }
                }
            }
        }

        void UpdateTossType()
        {
            if (this.isDriver)
            {
                this.UIUpdateTossType("DRIVE", "UCH3D_DRIVE");
            }
            else
            {
                this.UIUpdateTossType("LOFT", "UCH3D_LOFT");
            }
        }

        /// <summary>
        /// Label and sprite are passed to the UI unchanged under the TossType value type.
        /// </summary>
        public void UIUpdateTossType(string label, string sprite)
        {
            this.uiManager.UpdateUIValue(new ui.UIValue<ui.TossValue>
            {
                Type = ui.UIValueType.TossType,
                Value = new ui.TossValue
                {
                    Label = label,
                    Sprite = sprite
                }
            });
        }

        void OnTouchDown(Vector2 pos)
        {
            if (this.currentItem && this.TouchEnabled)
            {
                // The board is re-read on every touch-down so the distance thresholds follow its
                // current position.
                this.board = GameSceneManager.board;
                // Any previous line is discarded even if this touch turns out not to hit the bag.
                this.tossLine.Reset();

                Debug.Log("TOSS ONTOUCHDOWN");

                // WorldToScreenPoint gives pixels, and converting to Vector2 drops depth, so
                // height is simply the vertical pixel gap from bag to board.
                Vector2 item_point = Camera.main.WorldToScreenPoint(this.currentItem.transform.position);
                Vector2 board_point = Camera.main.WorldToScreenPoint(this.board.transform.position);
                float height = board_point.y - item_point.y;

                this.tossLine.MinDistance = height * MIN_DISTANCE_MULTIPLIER;
                this.tossLine.MaxDistance = height * MAX_DISTANCE_MULTIPLIER;

                Ray ray = Camera.main.ScreenPointToRay(pos);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                {
                    if (hit.transform == this.currentItem.transform)
                    {
                        if (this.bagReady)
                        {
                            // A line is created only when the touch lands on the ready bag.
                            // Otherwise no line exists, and later move and release events do
                            // nothing.
                            this.tossLine.CreateLine(item_point, pos);
                        }
                    }
                }
            }
        }

        void OnTouch(Vector2 pos)
        {
            if (this.tossLine.Exists() && this.TouchEnabled)
            {
                this.tossLine.OnTouch(pos);
            }
        }

        void OnTouchUp(Vector2 pos)
        {
            // Acts only when a line exists, touch is enabled and ValidY returns false for the
            // release point. The line is reset at the end whether or not a throw happened.
            if (this.tossLine.Exists() && !this.tossLine.ValidY(pos) && this.TouchEnabled)
            {
                float length = this.tossLine.Length;

                // Swipes shorter than MinDistance end without a throw.
                if (length >= this.tossLine.MinDistance)
                {
                    float line_x = this.tossLine.LineX;

                    // Scaled so that a swipe of exactly MinDistance gives 75. With MinDistance
                    // 150, a 300-pixel swipe gives 300 / (150 / 75) = 150, while an 800-pixel
                    // swipe gives 400, which is capped to 350.
                    float force = length / (this.tossLine.MinDistance / 75.0f);

                    if (force > MAX_FORCE)
                    {
                        force = MAX_FORCE;
                    }

                    this.bagReady = false;
                    this.currentItem.GetComponent<BagDetector>().thrown = true;
                    // Leaving kinematic mode lets physics move the bag before the force is added.
                    this.currentItem.GetComponent<Rigidbody>().isKinematic = false;

                    // The sideways part is LineX over the swipe length, negated. Drive points
                    // slightly down with multiplier 11 and loft slightly up with multiplier 8, so
                    // at force 150 the drive pushes 1650 along local negative z and the loft
                    // pushes 1200.
                    if (this.isDriver)
                    {
                        this.currentItem.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(-line_x / length, -0.2f, -1.0f) * force * 11.0f);
                    }
                    else
                    {
                        this.currentItem.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(-line_x / length, 0.1f, -1.0f) * force * 8.0f);
                    }

                    this.currentItem.GetComponent<Rigidbody>().AddTorque(new Vector3(0, UnityEngine.Random.Range(-100.0f, 100.0f), 0));
                    // Wind acts throughout the flight through the bag's ConstantForce component,
                    // which the bag needs to have.
                    this.currentItem.GetComponent<Rigidbody>().GetComponent<ConstantForce>().force = this.WindForce * 2;
                    gameManager.SetGameState(GameState.BagThrown);

                    // The coroutine runs on this component, so deactivating this GameObject also
                    // stops the detector's wait.
                    StartCoroutine(this.currentItem.GetComponent<BagDetector>().CheckObjectsHaveStopped());

                    this.soundManager.playSound(2, 1);

                    var sgp = GameManager.GameParams as StartGameParams;
                    // Time attack keeps the camera fixed instead of following the bag.
                    if (sgp.TypeOfGame != GameType.TimeAttack)
                    {
                        Camera.main.GetComponent<SmoothFollow>().target = this.currentItem.transform;
                    }
                }
                this.tossLine.Reset();
            }
        }

        /// <summary>
        /// Used with time-attack when player misses all their bags
        /// </summary>
        public void ForfeitTurn()
        {
            // Follows the same thrown-bag steps as a player toss without a swing: the bag is
            // marked thrown, handed to physics with random spin and wind, and the BagThrown state
            // and stop check start as usual.
            this.bagReady = false;
            this.currentItem.GetComponent<BagDetector>().thrown = true;
            this.currentItem.GetComponent<Rigidbody>().isKinematic = false;

            this.currentItem.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0, -0.2f, -1.0f) * 0);
            this.currentItem.GetComponent<Rigidbody>().AddTorque(new Vector3(0, UnityEngine.Random.Range(-100.0f, 100.0f), 0));
            this.currentItem.GetComponent<Rigidbody>().GetComponent<ConstantForce>().force = this.WindForce * 2;
            gameManager.SetGameState(GameState.BagThrown);

            StartCoroutine(this.currentItem.GetComponent<BagDetector>().CheckObjectsHaveStopped());

            this.soundManager.playSound(2, 1);

            this.tossLine.Reset();
        }

        void OnDraggingStart(DragInfo drag)
        {
            if (!this.TouchEnabled)
            {
                return;
            }
            this.tossLine.OnDraggingStart();
        }
        #endregion

        public void ThrowBagWithAI()
        {
            // The AI throws after a one-second delay.
            StartCoroutine(this.WaitThenThrowWithAI(1));
        }

        IEnumerator WaitThenThrowWithAI(int seconds)
        {
            var sgp = GameManager.GameParams as StartGameParams;

            this.aiPersonalityTactic = 0;

            // Difficulty is fixed per scene at 1, 4 or 7; any other scene keeps the current value.
            switch (sgp.Scene)
            {
                case SceneName.BackyardBBQ:
                    this.AIDifficultyLevel = 1;
                    break;
                case SceneName.TailGate:
                    this.AIDifficultyLevel = 4;
                    break;
                case SceneName.Beach:
                    this.AIDifficultyLevel = 7;
                    break;
            }

            yield return new WaitForSeconds(seconds);

            Rigidbody rigidbody = currentItem.GetComponent<Rigidbody>();

            this.currentItem.GetComponent<BagDetector>().thrown = true;
            // Makes the bag visible and collidable in case disableBag hid it.
            this.currentItem.GetComponent<Renderer>().enabled = true;
            this.currentItem.GetComponent<Collider>().enabled = true;
            rigidbody.isKinematic = true;
            rigidbody.isKinematic = false;

            // Clamping keeps the spread divisions below from dividing by zero or flipping sign.
            if (AIDifficultyLevel <= 0)
                AIDifficultyLevel = 1;

            // Integer Random.Range excludes its maximum, so tacticMax 4 picks from tactics 0 to 3
            // and tacticMax 3 from 0 to 2. Higher difficulty raises tacticMin, which drops the
            // low-numbered tactics.
            int tacticMax = 4;
            int tacticMin = 0;

            if (AIDifficultyLevel < 2)
            {
                tacticMax = 3;
                tacticMin = 0;
            }
            else if (AIDifficultyLevel >= 3 && AIDifficultyLevel <= 6)
            {
                tacticMax = 4;
                tacticMin = 0;
            }
            else if (AIDifficultyLevel >= 7 && AIDifficultyLevel <= 9)
            {
                tacticMax = 4;
                tacticMin = 1;
            }
            else
            {
                tacticMax = 4;
                tacticMin = 2;
            }

            // With the default spread of 80, difficulty 4 keeps the x and z error within plus or
            // minus 20, and difficulty 7 within about 11.4.
            float xRandomSpread = this.AIRandomSpread.x / AIDifficultyLevel;
            float zRandomSpread = this.AIRandomSpread.z / AIDifficultyLevel;
            int tactic = UnityEngine.Random.Range(tacticMin, tacticMax);
            
            if (this.aiPersonalityTactic > 0)
            {
                tactic = this.aiPersonalityTactic;
            }

            Vector3 force = new Vector3();
            Vector3 torque = new Vector3();
            float randomX = UnityEngine.Random.Range(-xRandomSpread, xRandomSpread);
            float randomZ = UnityEngine.Random.Range(-zRandomSpread, zRandomSpread);

            // Each tactic pairs its own vertical force and depth with the random error and a wind
            // correction on x. Tactic 0 uses a fixed depth with no z error, and tactic 2 spins
            // only about x.
            switch (tactic)
            {
                case 0:
                    force.Set(randomX - (WindForce.x * 40), 60, -1363.6364f);
                    torque.Set(0, UnityEngine.Random.Range(-100.0f, 100.0f), 0);
                    break;
                case 1:
                    force.Set(randomX - (WindForce.x * 30), 10, randomZ - 1818.1818f);
                    torque.Set(0, UnityEngine.Random.Range(-50.0f, 50.0f), 0);
                    break;
                case 2:
                    force.Set(randomX - (WindForce.x * 60), 100, randomZ - 2018.1818f);
                    torque.Set(60, 0, 0);
                    break;
                case 3:
                    force.Set(randomX - (WindForce.x * 60), -150, randomZ - 1818.1818f);
                    torque.Set(0, 0, 0);
                    break;
            }

            // The force is relative to the bag's own axes, as in the player toss.
            rigidbody.AddRelativeForce(force);
            rigidbody.AddTorque(torque);
            rigidbody.GetComponent<ConstantForce>().force = this.WindForce * 2;
            gameManager.SetGameState(GameState.BagThrown);

            StartCoroutine(currentItem.GetComponent<BagDetector>().CheckObjectsHaveStopped());

            // camera
            Camera.main.GetComponent<SmoothFollow>().target = this.currentItem.transform;
        }

        /// <summary>
        /// Must be called with a bag before any toss can start. It gives the bag its managers and
        /// makes it visible, collidable and kinematic so it holds still until thrown, then resets
        /// the camera and the toss-type display.
        /// </summary>
        public void EnableBag(GameObject item)
        {
            this.currentItem = item;

            BagDetector bagDetector = this.currentItem.GetComponent<BagDetector>();
            bagDetector.GameManager = this.gameManager;
            bagDetector.SoundManager = this.soundManager;
            bagDetector.AccountManager = this.accountManager;
            bagDetector.Bag = item;

            this.currentItem.GetComponent<Renderer>().enabled = true;
            this.currentItem.GetComponent<Collider>().enabled = true;
            this.currentItem.GetComponent<Rigidbody>().isKinematic = true;

            this.bagReady = true;

            Debug.Log("[RALRIRO-Log] Enabled Bag: " + item.name);

            this.ResetCamera();

            this.UpdateTossType();
        }

        /// <summary>
        /// Keeps the bag as current but hides it and turns off its collider. Because bagReady
        /// becomes false, touch handlers cannot start a line on it.
        /// </summary>
        public void disableBag(GameObject item)
        {
            this.currentItem = item;

            this.currentItem.GetComponent<Renderer>().enabled = false;
            this.currentItem.GetComponent<Collider>().enabled = false;
            this.currentItem.GetComponent<Rigidbody>().isKinematic = true;

            this.bagReady = false;

            Debug.Log("[RALRIRO-Log] Disabled Bag: " + item.name);

            this.ResetCamera();
        }

        public void ResetCamera()
        {
            Camera.main.GetComponent<SmoothFollow>().target = null;

            // Fixed start pose; the 180-degree yaw points the camera down the negative z axis.
            Camera.main.transform.position = new Vector3(0f, 13.0f, 21.5f);
            Camera.main.transform.rotation = Quaternion.Euler(13, 180, 0);
        }
    }
}
