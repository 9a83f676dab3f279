/*
 * A Unity component holding display fields, a UIRoot reference and an in-game flag; it defines no
 * methods.
 */
using UnityEngine;

namespace lanvarex
{
	public class DeviceManager : MonoBehaviour
	{
		// Properties
		private float resizeFactor = 1f;
		private float uiHeight = 800f;

		private ScreenOrientation currentOrientation;
		private bool runningHalfRes;

		// GameObject References
		public UIRoot uiRoot;

		// States
		public bool isInGame = false;
	}
}
