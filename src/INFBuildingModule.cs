/*
 * Candidate parts that INFBuilding picks from at random for one floor.
 */
using UnityEngine;

public class INFBuildingModule : MonoBehaviour {

    public INFBuildingPart[] possibleParts;
}
