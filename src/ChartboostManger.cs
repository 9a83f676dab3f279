/*
 * A Unity component whose Start callback is empty, so attaching it changes nothing.
 */
using UnityEngine;

public class ChartboostManger : MonoBehaviour
{	
	void Start ()
	{
	}
}
