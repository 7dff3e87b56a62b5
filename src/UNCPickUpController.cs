using UnityEngine;

/// <summary>
/// Lays a row of pickups along a spline with an optional sideways wander, and may swap one slot for
/// the CZ orb.
/// </summary>
public class UNCPickUpController : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField]
    private bool CZOnlyAfterTutorial;
    [SerializeField]
    private bool onlyCZ;
    
    [SerializeField]
    private UNCRunStrafeObstacle strafeObstacle;
    
    [SerializeField]
    private float maxOffset;
    [SerializeField]
    private float offsetStepMin;
    [SerializeField]
    private float offsetStepMax;
    
    [SerializeField]
    private UNCPickUp[] scorePickUps;
    [SerializeField]
    private UNCPickUp czOrb;
    [SerializeField]
    private float czOrbChance;
    
    [SerializeField]
    private Spline spline;

    [SerializeField]
    private bool spawnCurvy;
    #endregion

    bool doingSpawn;

    void OnDissable()
    {
        if(doingSpawn)
        {
            StopCoroutine("SpawnPickUpsRoutine");
            OldSpawnPickups();
            doingSpawn = false;
        }
    }

    public void HidePickups(bool hideImmediately)
    {
        if(doingSpawn)
        {
            StopCoroutine("SpawnPickUpsRoutine");
            doingSpawn = false;
        }
        
        OldHidePickups();
    }
    
    public void OldHidePickups()
    {
        // Hide all pickups
        foreach(UNCPickUp nextPickUp in scorePickUps)
        {
            nextPickUp.Hide();
        }
        czOrb.Hide();
    }

    #region Editor
    /// <summary>
    /// Editor helper. It collects child pickups and names them after the grandparent, e.g. index 3
    /// becomes "&lt;grandparent&gt;_Pickup_03".
    /// </summary>
    [ContextMenu("Find and Name Pickups")]
	void FindNamePickups()
	{
		scorePickUps = this.GetComponentsInChildren<UNCPickUp>();

		for(int i = 0; i < scorePickUps.Length; i++)
		{
			scorePickUps[i].name = transform.parent.parent.name + "_Pickup" + i.ToString("_00");
		}
	}
    #endregion
    
    public void SpawnPickups(bool spawnImmediately)
	{
        OldSpawnPickups();
	}
	
    private void OldSpawnPickups()
    {
        // Pick which element of the array should hold the CZ (if any)
        int czOrbID = -1;
        // Any index can hold the CZ, including the first and last. With the tutorial gate on, it
        // also needs the tutorial flag to equal 1.
        if(Random.value < czOrbChance && (!CZOnlyAfterTutorial || PlayerPrefs.GetInt("UNCTutorial04_Seen") == 1))
        {
            // Pick the ID into which the CZ will spawn; -1 means none.
                czOrbID = Random.Range(0, (scorePickUps.Length));
            
        }

        // Get distance between pickups
        float distance = 1f/(scorePickUps.Length - 1);
        
        // Keep track of offset to keep curve smooth
        float offset = Random.value < 0.33f ? -2 : Random.value < (1/2f) ? 0 : 2;
        
        // Positions run from 0 to 1 along the spline. With 5 pickups, distance is 0.25, giving 0,
        // 0.25, 0.5, 0.75 and 1. This needs at least two pickups.
        for(int i = 0; i < scorePickUps.Length; i++)
        {
            // How many units can the spawner migrate?
            if(spawnCurvy)
            {
                // Each step moves by a value between offsetStepMin and offsetStepMax, left or
                // right with equal chance.
                float offsetChange = Random.Range(offsetStepMin, offsetStepMax);
                if(Random.value < 0.5f) { offsetChange *= -1; }
                
                offset += offsetChange;
            
                // The starting offset of -2, 0 or 2 each has about a one-in-three chance. Clamping
                // keeps the wander within ±maxOffset.
                if(offset > maxOffset)
                {
                    offset = maxOffset;
                }
                else if(offset < -maxOffset)
                {
                    offset = -maxOffset;
                }
            }

            // If this object in the array is the one supposed to hold the CZ, unhide that one instead of the score pickup.
            if(i == czOrbID)
            {
                czOrb.transform.position = spline.GetPositionOnSpline(distance * i);
                czOrb.transform.rotation = spline.GetOrientationOnSpline(distance * i);

                // Zeroing the pitch keeps the pickup upright on sloped spline sections while
                // keeping its heading.
                Vector3 angle = czOrb.transform.localEulerAngles;
                angle.x = 0;
                czOrb.transform.localEulerAngles = angle;

                // The sideways shift uses the right vector after the pitch has been zeroed.
                czOrb.transform.position = czOrb.transform.position + czOrb.transform.right * offset;
                czOrb.Show();
                
                // Make sure that pickup is the already unhidden one which is being reported
                UNCGamePickUpTrackerManager.instance.czInRowTracker.Enqueue(czOrb);
            }
            else
            {
                scorePickUps[i].transform.position = spline.GetPositionOnSpline(distance * i);
                scorePickUps[i].transform.rotation = spline.GetOrientationOnSpline(distance * i);

                Vector3 angle = scorePickUps[i].transform.localEulerAngles;
                angle.x = 0;
                scorePickUps[i].transform.localEulerAngles = angle;

                scorePickUps[i].transform.position = scorePickUps[i].transform.position + scorePickUps[i].transform.right * offset;
                scorePickUps[i].Show();

                // In CZ-only rows the score pickups feed the CZ streak instead of the coin streak.
                if(onlyCZ)
                {
                    UNCGamePickUpTrackerManager.instance.czInRowTracker.Enqueue(scorePickUps[i]);
                }
                else
                {
                    // Make sure that pickup is the already unhidden one which is being reported
                    UNCGamePickUpTrackerManager.instance.coinsInRowTracker.Enqueue(scorePickUps[i]);
                }
            }
        }

        if(strafeObstacle != null)
        {
            // The obstacle goes opposite the final offset only when that offset is exactly ±2.
            // After a curvy walk this is rare, so the side is usually random.
            strafeObstacle.SetupObstacle(offset == -2 ? 2 : offset == 2 ? -2 : Random.value < 0.5f ? -2 : 2);
         }
    }
}
