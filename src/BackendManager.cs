/*
 * A Unity component whose Start callback is empty, so it adds no behaviour.
 */
using UnityEngine;

public class BackendManager : MonoBehaviour
{
	private void Start()
	{
	}
}
