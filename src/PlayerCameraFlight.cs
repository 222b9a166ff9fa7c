/*
 * Defines two serializable settings classes, one holding speed input and output ranges and one
 * holding sink speed and angle thresholds.
 */
using UnityEngine;

[System.Serializable]
public class SpeedMap
{
	public bool enableSpeedMap = true;
	
	public float inputMinSpeed;
	public float outputMinSpeed;
	
	public float inputMaxSpeed = 750.0f;
	public float outputMaxSpeed = 10.0f;
}
[System.Serializable]
public class SinkCondition
{
	public float speedThreshold = 2.0f;
	public float skimAngleD = 50.0f;
}
