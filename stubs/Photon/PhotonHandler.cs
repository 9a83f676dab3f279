// Stand-in for Photon PUN's PhotonHandler: the hidden, scene-surviving behaviour that dispatches the relay's messages on the main thread once a frame.
using UnityEngine;

public class PhotonHandler : MonoBehaviour
{
	// PUN's fallback thread keeps a connection alive while frames stall; the relay has no timeout, so only the switch is kept.
	public static bool FallbackSendAckThreadRunning { get; private set; }

	public static void StartFallbackSendAckThread() { FallbackSendAckThreadRunning = true; }

	public static void StopFallbackSendAckThread() { FallbackSendAckThreadRunning = false; }

	void Update()
	{
		PhotonNetwork.Service();
	}
}
