/*
 * Creates, tracks and recycles each player's four throwable bags, spawning them through Photon in
 * online games and as local prefab copies otherwise. InitializeBags must run after Start has
 * allocated the per-player arrays; it parks every bag hidden, kinematic and without a collider at
 * the GameController's pose, and resets each player's cursor to -1. GetNewBag advances that cursor
 * to hand out the next bag, ResetCurrentBag rewinds it, and HasBagsLeft reports whether another
 * advance stays in range. Remote bags arrive separately through RegisterRemoteBag and are then
 * shown, hidden or given physics by index, with one deferred show kept for bag 0.
 */
using UnityEngine;
using lanvarex.ui;

namespace lanvarex
{
	public class BagManager : MonoBehaviour
	{
        /// <summary>
        /// Awake reads the UI and game manager from this, so it must be set before Awake runs.
        /// </summary>
        public RALRIROCore ralriroCore;
		
        private ui.UIManager uiManager;
        private GameManager gameManager;

		/// <summary>
		/// Indexed by (int)PlayerNumber; the inner arrays stay null until InitializeBags, which is
		/// why DestroyBags checks each one.
		/// </summary>
		public GameObject[][] localBags; // a double array containing 4 bags per player (2)
		/// <summary>
		/// Filled slot by slot by RegisterRemoteBag as remote bags arrive; unregistered slots stay
		/// null, so the show and hide methods test for null.
		/// </summary>
		public NetworkBag[] remoteBagArray; // an array containing 4 bags

		public GameObject bagPrefab; // so we can dynamically instantiate the bags in the arrays above

		/// <summary>
		/// A value of -1 means no bag has been handed out yet; GetNewBag increments before
		/// indexing, so its first call returns index 0.
		/// </summary>
		private int[] currentBagIndexPlayer; // an array to keep track of the current index of the above bag arrays per player

		/// <summary>
		/// Set when ShowRemoteBag finds no bag registered yet; RegisterRemoteBag clears it when bag
		/// 0 arrives and leaves that bag's renderer on instead of hiding it.
		/// </summary>
		private bool showFirstRemoteBagWhenAvailable;

		public int NumBags{ get; set; }
		public int CurrentRemoteBagIndex{ get; set; }

        private void Awake()
        {
			// Copied in Awake so the references are ready before any Start, including calls that
			// lead to SetRoundItemColor.
			uiManager = ralriroCore.uiManager;
			gameManager = ralriroCore.gameManager;
        }

		private void Start()
		{
			// One outer slot per player; the inner arrays are built in InitializeBags, and NumBags
			// sizes them and the remote array.
			localBags = new GameObject[2][];
			currentBagIndexPlayer = new int[2];
			NumBags = 4;
		}

		public void DestroyBags()
		{
			// The cast yields null when GameParams is not a StartGameParams, and the next line
			// then throws, so this needs a started game.
			StartGameParams gameParams = GameManager.GameParams as StartGameParams;
			GameType gameType = gameParams.TypeOfGame;

			Debug.Log("[RALRIRO] *****destroy bags******");
			for(int i = 0; i < NumBags; i++)
			{
				if(localBags[0] != null && localBags[0][i] != null)
				{
					// Network-spawned bags are removed with PhotonNetwork.Destroy so the removal
					// reaches the other clients; locally instantiated bags use plain Destroy.
					if(gameType == GameType.Online || gameType == GameType.OnlineFacebook)
					{
						PhotonNetwork.Destroy(localBags[0][i]);
					}
					else
					{
						GameObject.Destroy(localBags[0][i]);
					}

					// Clearing the slot makes a repeated DestroyBags skip this bag.
					localBags[0][i] = null;
				}

				if(localBags[1] != null && localBags[1][i] != null)
				{
					if(gameType == GameType.Online || gameType == GameType.OnlineFacebook)
					{
						PhotonNetwork.Destroy(localBags[1][i]);
					}
					else
					{
						GameObject.Destroy(localBags[1][i]);
					}

					localBags[1][i] = null;
				}
			}
		}

		public void InitializeBags(PlayerNumber localPlayer)
		{
			StartGameParams gameParams = GameManager.GameParams as StartGameParams;
			GameType gameType = gameParams.TypeOfGame;
			
			GameObject gameController = GameObject.FindGameObjectWithTag("GameController");

			// No bag is in hand after initialisation; the first GetNewBag moves each cursor to 0.
			currentBagIndexPlayer[0] = -1;
			currentBagIndexPlayer[1] = -1;

			// The remote player is the other of the two, and the remote color is whichever stored
			// color the local one is not: a local PlayerTwo takes Player2BagColor and the remote
			// side gets Player1BagColor.
			PlayerNumber remotePlayer = (localPlayer == PlayerNumber.PlayerOne ? PlayerNumber.PlayerTwo : PlayerNumber.PlayerOne);
			Color localBagColor = (localPlayer == PlayerNumber.PlayerOne ? CustomizeManager.Player1BagColor : CustomizeManager.Player2BagColor);
			Color remoteBagColor = (localBagColor == CustomizeManager.Player1BagColor ? CustomizeManager.Player2BagColor : CustomizeManager.Player1BagColor);

			// Both inner arrays are rebuilt on every call; in online and TimeAttack games the
			// remote player's entries stay null.
			localBags[(int) localPlayer] = new GameObject[NumBags];
			localBags[(int) remotePlayer] = new GameObject[NumBags];

			// Reallocated only when the size differs, so bags already registered survive a
			// re-initialisation with the same count.
			if (remoteBagArray.Length != NumBags)
			{
				remoteBagArray = new NetworkBag[NumBags];
			}

			for(int index = 0; index < NumBags; index++)
			{
				GameObject localBag = null;

				if(gameType == GameType.Online || gameType == GameType.OnlineFacebook)
				{
					// Spawns from the resource named BagPrefab in group 0 so the bag exists for
					// the other room members, tilted 10 degrees about X from the GameController's
					// rotation.
					localBag = PhotonNetwork.Instantiate("BagPrefab", gameController.transform.position, gameController.transform.rotation * Quaternion.Euler(10f, 0f, 0f), 0);
					NetworkBag localNetworkBag = localBag.GetComponent<NetworkBag>();
					localNetworkBag.LocalColor = CustomizeManager.Player1BagColor;
					localNetworkBag.RemoteColor = CustomizeManager.Player2BagColor;
					localNetworkBag.BagIndex = index;

					// UI slot 1 always shows the local player's color and slot 2 the opponent's; a
					// local player index of 1 puts Player2BagColor in slot 1.
					if((int) localPlayer == 0)
					{
						SetRoundItemColor(1, index, CustomizeManager.Player1BagColor);
						SetRoundItemColor(2, index, CustomizeManager.Player2BagColor);
					}
					else
					{
						SetRoundItemColor(1, index, CustomizeManager.Player2BagColor);
						SetRoundItemColor(2, index, CustomizeManager.Player1BagColor);
					}
				}
				else
				{
					// Offline bags are copies of the bagPrefab field with their NetworkBag
					// component turned off.
					localBag = (GameObject)Instantiate(bagPrefab, gameController.transform.position, gameController.transform.rotation * Quaternion.Euler(10f, 0f, 0f));
					localBag.GetComponent<Renderer>().material.color = localBagColor;
					localBag.GetComponent<NetworkBag>().enabled = false;
					localBag.name = "P1-Bag-" + index;

					SetRoundItemColor(1, index, CustomizeManager.Player1BagColor);
				}

				// set the local bags as inactive
				localBag.GetComponent<Rigidbody>().isKinematic = true;
				localBag.GetComponent<Renderer>().enabled = false;
				localBag.GetComponent<Collider>().enabled = false;

				// set the local bags' bag indexes and player number
				BagDetector bagDetector = localBag.GetComponent<BagDetector>();
				bagDetector.bagIndex = index;
				bagDetector.playerNumber = localPlayer;

				// add the newly created local bag to the bag array in the correct spot
				localBags[(int) localPlayer][index] = localBag;

				// create the other player's bags in advance for local two-player games
				if(gameType != GameType.TimeAttack && gameType != GameType.Online && gameType != GameType.OnlineFacebook)
				{
					// Every game type except TimeAttack and the two online types builds the
					// opponent's set here, colored with the remote color.
					GameObject remoteBag = (GameObject)Instantiate(bagPrefab, gameController.transform.position, gameController.transform.rotation * Quaternion.Euler(10f, 0f, 0f));
					remoteBag.GetComponent<Renderer>().material.color = remoteBagColor;
					remoteBag.name = "P2-Bag-" + index;

					// set the remote bags as inactive
					remoteBag.GetComponent<Rigidbody>().isKinematic = true;
					remoteBag.GetComponent<Renderer>().enabled = false;
					remoteBag.GetComponent<Collider>().enabled = false;
					remoteBag.GetComponent<NetworkBag>().enabled = false;

					// set the remote bags' bag indexes and player number
					bagDetector = remoteBag.GetComponent<BagDetector>();
					bagDetector.bagIndex = index;
					bagDetector.playerNumber = remotePlayer;

					SetRoundItemColor(2, index, CustomizeManager.Player2BagColor);

					// add the newly created remote bag to the bag array in the correct spot
					localBags[(int) remotePlayer][index] = remoteBag;
				}
			}
		}

		/// <summary>
		/// Sends one bag's color to the UI as a UIBagColor value; player is the 1-based UI slot,
		/// not the PlayerNumber index.
		/// </summary>
		private void SetRoundItemColor(int player, int index, Color color)
		{
			UIBagColorValue uiBagColor = new UIBagColorValue()
			{
				Player = player,
				Index = index,
				Color = color
			};

			uiManager.UpdateUIValue<UIBagColorValue>(new UIValue<UIBagColorValue>()
			{
				Type = UIValueType.UIBagColor,
				Value = uiBagColor
			});
		}

		/// <summary>
		/// Stores a remote bag at its index, which must be below remoteBagArray.Length, and hides
		/// it unless a pending show is waiting and this is bag 0.
		/// </summary>
		public void RegisterRemoteBag(int bagIndex, NetworkBag bag)
		{
			Debug.Log("[RALRIRO] RegisterRemoteBag " + bagIndex + ", " + bag);
			remoteBagArray[bagIndex] = bag;
			
			Renderer rend = bag.GetComponent<Renderer>();
			
			if (showFirstRemoteBagWhenAvailable && bagIndex == 0)
			{
				showFirstRemoteBagWhenAvailable = false;
			}
			else
			{
				rend.enabled = false;
			}
		}
		
		/// <summary>
		/// Unlike ShowRemoteBag, this does nothing for an unregistered index and records no pending
		/// show.
		/// </summary>
		public void EnablePhysicsOnCurrentRemoteBag(int bagIndex)
		{
			NetworkBag bag = remoteBagArray[bagIndex];
			
			if (bag != null)
			{
				bag.GetComponent<Rigidbody>().isKinematic = false;
				bag.GetComponent<Renderer>().enabled = true;
				bag.GetComponent<Collider>().enabled = true;
			}
		}
		
		public void DisablePhysicsOnRemoteBag(int bagIndex)
		{
			NetworkBag bag = remoteBagArray[bagIndex];
			
			if (bag != null)
			{
				bag.GetComponent<Rigidbody>().isKinematic = true;
				bag.GetComponent<Renderer>().enabled = false;
				bag.GetComponent<Collider>().enabled = false;
			}
		}

		/// <summary>
		/// Returns the bag in hand to the spawn pose, clears its detector and parks it, then steps
		/// the cursor back so the next GetNewBag hands out this same bag: cursor 2 becomes 1, and
		/// GetNewBag returns index 2 again. A bag must be in hand, because at cursor -1
		/// GetCurrentBag indexes out of range.
		/// </summary>
		public void ResetCurrentBag(PlayerNumber playerNumber)
		{
			GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
			GameObject currentBag = GetCurrentBag(playerNumber);

			// reset all transforms of this bag
			currentBag.transform.position = gameController.transform.position;
			currentBag.transform.rotation = gameController.transform.rotation * Quaternion.Euler(10f, 0f, 0f);
			
			// reset bag detector
			currentBag.GetComponent<BagDetector>().Reset();

			// set the local bags as inactive
			currentBag.GetComponent<Rigidbody>().isKinematic = true;
			currentBag.GetComponent<Renderer>().enabled = false;
			currentBag.GetComponent<Collider>().enabled = false;
			
			// set the local bags as inactive if it's a NetworkBag
			currentBag.GetComponent<NetworkBag>().enabled = false;

			// step bags index back one since we reset the status of the current bag
			currentBagIndexPlayer[(int) playerNumber]--;
		}

		/// <summary>
		/// Parks the bag in hand where it is, without moving it or changing the cursor.
		/// </summary>
		public void DisableCurrentBag(PlayerNumber playerNumber)
		{
			GameObject currentBag = GetCurrentBag(playerNumber);
			
			currentBag.GetComponent<Renderer>().enabled = false;
			currentBag.GetComponent<Rigidbody>().isKinematic = true;
			currentBag.GetComponent<Collider>().enabled = false;
		}
		
		public void DisableBag(PlayerNumber playerNumber, int bagIndex)
		{
			GameObject bag = localBags[(int) playerNumber][bagIndex];
			
			bag.GetComponent<Renderer>().enabled = false;
			bag.GetComponent<Rigidbody>().isKinematic = true;
			bag.GetComponent<Collider>().enabled = false;
		}

		/// <summary>
		/// This is the only remote method that checks the index bound; a null slot is logged and
		/// skipped.
		/// </summary>
		public void HideRemoteBag(int bagIndex)
		{
			if(bagIndex < remoteBagArray.Length)
			{
				NetworkBag bag = remoteBagArray[bagIndex];
				Debug.Log("[RALRIRO] HideRemoteBag " + bagIndex + ", " + bag);
					
				if (bag != null)
				{
					bag.GetComponent<Renderer>().enabled = false;
					bag.GetComponent<Rigidbody>().isKinematic = true;
					bag.GetComponent<Collider>().enabled = false;
				}
			}
		}
		
		/// <summary>
		/// A missing bag sets the pending flag, but RegisterRemoteBag acts on it only when bag 0
		/// arrives, whatever index was asked for here.
		/// </summary>
		public void ShowRemoteBag(int bagIndex)
		{
			NetworkBag bag = remoteBagArray[bagIndex];
			
			Debug.Log("[RALRIRO] ShowRemoteBag " + bagIndex + ", " + bag);
			
			if (bag == null)
			{
				showFirstRemoteBagWhenAvailable = true;
			}
			else
			{
				bag.GetComponent<Renderer>().enabled = true;
				bag.GetComponent<Rigidbody>().isKinematic = false;
				bag.GetComponent<Collider>().enabled = true;
			}
		}

		/// <summary>
		/// Advances the cursor before choosing, even for game types that return null. Past NumBags
		/// - 1 the array index throws, and HasBagsLeft tells whether another call stays in range.
		/// </summary>
		public GameObject GetNewBag(GameType gameType, PlayerNumber playerNumber)
		{
			int playerNumIndex = (int) playerNumber;

			currentBagIndexPlayer[playerNumIndex]++;
			int bagIndex = currentBagIndexPlayer[(int)playerNumber];

			switch(gameType)
			{
				case GameType.SinglePlayer:
				case GameType.Online:
				case GameType.OnlineFacebook:
				case GameType.TimeAttack:
				case GameType.PassAndPlay:
				case GameType.Tutorial:
					return localBags[playerNumIndex][bagIndex];
				default:
					return null;
			}
		}

		public int GetCurrentBagIndex(PlayerNumber playerNumber)
		{
			return currentBagIndexPlayer[(int)playerNumber];
		}

		/// <summary>
		/// Before the first GetNewBag the cursor is -1, and this indexing throws.
		/// </summary>
		public GameObject GetCurrentBag(PlayerNumber playerNumber)
		{
			int index = GetCurrentBagIndex(playerNumber);
			return localBags[(int)playerNumber][index];
		}

		/// <summary>
		/// True while the cursor is below NumBags - 1: with 4 bags, cursors -1 to 2 give true, and
		/// 3, the last bag, gives false.
		/// </summary>
		public bool HasBagsLeft(PlayerNumber playerNumber)
		{
			return (currentBagIndexPlayer[(int)playerNumber] < NumBags - 1);
		}

		/// <summary>
		/// Hides only the renderer; unlike DisableBag, physics and the collider keep their current
		/// state.
		/// </summary>
		public void HideBag(PlayerNumber playerNumber, int index)
		{
			localBags[(int)playerNumber][index].GetComponent<Renderer>().enabled = false;
		}

		public void HideCurrentBag(PlayerNumber playerNumber)
		{
			int bagIndex = currentBagIndexPlayer [(int)playerNumber];

			HideBag(playerNumber, bagIndex);
		}

		/// <summary>
		/// Turns only the renderer on, so a parked bag stays kinematic and without a collider.
		/// </summary>
		public void ShowCurrentBag(PlayerNumber playerNumber)
		{
			int bagIndex = currentBagIndexPlayer [(int)playerNumber];
			localBags[(int)playerNumber][bagIndex].GetComponent<Renderer>().enabled = true;
		}
	}
}
