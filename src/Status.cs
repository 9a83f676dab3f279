/*
 * Four result states; None is zero, so an unassigned Status field reads None.
 */
using UnityEngine;


namespace lanvarex
{
public enum Status
{
	None,
	Success,
	Pending,
	Failed
}
}
