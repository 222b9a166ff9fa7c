/*
 * Counts combos: on each boat hit it asks whether the stone's recorded hits now hold exactly
 * comboTarget sunk boats of the accepted types and colour, with the newest record being the one
 * that reaches it, and if so adds one to the running total. Completion compares that total with
 * the per-level target, and the description shows the same target.
 */
using UnityEngine;

public class MissionComboScript : MissionScript {

    public int comboTarget = 2;
    /// <summary>
    /// Indexed by level number; GetIsMissionComplete, OnHitBoat and GetDescription all read it, so
    /// it needs an entry for every level the manager may assign.
    /// </summary>
    public int[] targetNumCombosForLevel;
    // the list of accepted boats to sink for this combo
    public ObjectType[] m_acceptedBoatTypes = new ObjectType[]{ ObjectType.BoatPaperSmall,
                                                                ObjectType.BoatPaperMedium,
                                                                ObjectType.BoatPaperLarge,
                                                                ObjectType.BoatWoodenSmall,
                                                                ObjectType.BoatWoodenMedium,
                                                                ObjectType.BoatWoodenLarge,
                                                                ObjectType.BoatMetalSmall,
                                                                ObjectType.BoatMetalMedium,
                                                                ObjectType.BoatMetalLarge};
    // the acceptable colour for this mission
    public string m_acceptedColour = string.Empty;
	void Update()
	{
	}
	
	public override void Reset()
	{
		base.Reset();
	}

	public override bool GetIsMissionComplete( int levelIndex )
	{
		return GetRunningTotal() >= targetNumCombosForLevel[ levelIndex ];
	}

    /// <summary>
    /// Passes only when the type is listed in m_acceptedBoatTypes and either m_acceptedColour is
    /// empty or equals colour exactly, as a case-sensitive string comparison.
    /// </summary>
    public bool GetIsAcceptedType(ObjectType wantedObjectType, string colour)
    {
        foreach(ObjectType newType in m_acceptedBoatTypes)
        {
            if (wantedObjectType == newType)
            {
                // accepted
                if( (m_acceptedColour == string.Empty) || (m_acceptedColour == colour))
                {
                    return true;
                }

            }

        }

        return false;
    }

    /// <summary>
    /// Works only from stone.m_hitList, counting accepted records that sank in list order.
    /// </summary>
    public bool StoneHasMetComboRequirements(NutScript stone, BoatScript boat)
    {
        /* stone would not meet the combo requirements if there aren't atleast two combos worth of boats
         * in its list */
        int acceptedSunkBoats = 0;
        for (int hitNum = 0; hitNum < stone.m_hitList.Count; hitNum++)
        {
            NutScript.HitRecord rec = (NutScript.HitRecord)stone.m_hitList[hitNum];
            if(GetIsAcceptedType(rec.m_objectType, rec.m_colour ) && rec.m_wasSunk)
            {
                acceptedSunkBoats++;
                // True only when the count reaches comboTarget exactly on the last record. With
                // comboTarget 2, the second accepted sunk hit returns true; a later third one
                // reaches 2 at index 1, which is not last, and ends at 3, so the same stone is not
                // counted twice.
                if (acceptedSunkBoats == comboTarget && hitNum + 1 == stone.m_hitList.Count)
                {
                    return true;
                }
            }
        }
   
        return false;
    }

	public override void OnHitBoat( int levelIndex, BoatScript boat, NutScript stone, bool hasSunk )
	{
        // Called for every hit, sunk or not; if the newest record is not an accepted sunk boat,
        // the check above is never reached on it and nothing is added.
        if(StoneHasMetComboRequirements(stone, boat) )
        {
            // Add one to the mission
            SetRunningTotal(GetRunningTotal() + 1, targetNumCombosForLevel[levelIndex]);
        }
	}

	public override string GetDescription( int levelIndex )
	{
		return FormatDescription( m_description, targetNumCombosForLevel[ levelIndex ] );
	}
}
