/*
 * Gives a GameObject one public damage amount, editable in the Inspector.
 */
using UnityEngine;

public class INFCollisionDamage : MonoBehaviour
{
    //VARIABLES
    public float dealsDamageOnCollision;
}
