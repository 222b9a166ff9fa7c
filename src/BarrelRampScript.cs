using UnityEngine;

/// <summary>
/// A barrel ramp on the water: a wave object with the base class's behaviour. RubberRingScript
/// looks for it on its own object and gathers the others.
/// </summary>
public class BarrelRampScript : GameObjectScript
{
}
