/*
 * Four tutorial steps, TouchBag through BagScores, numbered zero to three in declaration order.
 */
using UnityEngine;

namespace lanvarex
{
public enum TutorialState{
	TouchBag,
	WindMeter,
	Tosstypes,
	BagScores
}
}
