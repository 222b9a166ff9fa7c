/*
 * Declares types shared across the game: a side choice, an input-handler contract for swipe events
 * and drag requests, the kinds of spawnable objects, callback delegate signatures, and incidental
 * creature types.
 */
using UnityEngine;
using System;

[System.Serializable]
public enum Side { Left, Right, Random };

public interface IInputHandlerScript
{
	void OnSwiped(SwipeInputScript.SwipeDirection swipeDirection,float swipeAngle);
	void OnSwiped(SwipeInputScript.SwipeInfo swipeinfo);
	bool OnRequestStartDrag(float x, float y);
};

[System.Serializable]
public enum ObjectType
{
	UseSpecificGameObject,
	Nothing,
	BoatPaperSmall,
	BoatPaperMedium,
	BoatPaperLarge,
	BoatPaperLargeorMedium,
	BoatPaperLargeorSmall,
	BoatPaperMediumorSmall,
	BoatWoodenSmall,
	BoatWoodenMedium,
	BoatWoodenLarge,
	BoatWoodenLargeorMedium,
	BoatWoodenLargeorSmall,
	BoatWoodenMediumorSmall,
	BoatMetalSmall,
	BoatMetalMedium,
	BoatMetalLarge,
	BoatMetalLargeorMedium,
	BoatMetalLargeorSmall,
	BoatMetalMediumorSmall,
	BoatSmall,
	BoatMedium,
	BoatLarge,
	BoatPaper,
	BoatWood,
	BoatMetal,
	Log,
	IcebergSmall,
	Barrel,
	Mine,
	Death,
	MoneyBoat,
	Boatall,
	BadBoat,
	Boatallwithlog,
	BannerBoat,
};

public delegate void ObjectCallbackFn( GameObject obj, CustomUserData d );
public delegate void StringCallbackFn( string s, CustomUserData d );
public delegate void GeneralCallback();

[System.Serializable]
public enum IncidentalType
{
	/// <summary>
	/// Starting at -1 puts DragonFly at 0, so MAX equals the count of real types, here 5, and can
	/// serve as a loop bound or array size.
	/// </summary>
	None = -1,
	DragonFly,
	Frog,
	Bear,
	Bird,
	BirdWaypoint,
	
	MAX
}
