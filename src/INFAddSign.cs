/*
 * Drives a hittable sign. Each frame it scrolls the _echoUV vector on one screen material, and
 * each hit makes that material's _echoMix flicker for flashTime seconds. Hit either starts the
 * flicker coroutine or restarts its countdown. When the flicker ends, the hit count picks the
 * result: below requiredHits the sign returns to its unhit look. Otherwise a pooled explosion
 * spawns at cokeFountainPoint, special power and score are awarded, and the sign takes its lit
 * look. myReset returns the count and the look to the unhit state.
 */
using UnityEngine;
using System.Collections;

public class INFAddSign : MonoBehaviour
{
    [SerializeField]
    float uvScrollSpeed;
    [SerializeField]
    Transform cokeFountainPoint;
    [SerializeField]
    string poolName;
    [SerializeField]
    bool extremeFlash;
    [SerializeField]
    float flashTime;
    [SerializeField]
    int requiredHits;
    [SerializeField]
    float score;
    [SerializeField]
    int special;
    [SerializeField]
    Texture2D staticTexture;
    [SerializeField]
    Texture2D addTexture;
    [SerializeField]
    int screenMaterialIndex;
    [SerializeField]
    Renderer signRenderer;


    /// <summary>
    /// Hits since the last reset; compared with requiredHits to decide when the sign pays out.
    /// </summary>
    int hitTimes;
    bool doingHit;
    float flashTimer;

    INFPool pool;

    void Awake()
    {
        myReset();
    }

    void Update()
    {
        // Only shaders exposing _echoUV scroll; others are left untouched.
        if (signRenderer.materials[screenMaterialIndex].HasProperty("_echoUV"))
        {
            Vector4 v = signRenderer.materials[screenMaterialIndex].GetVector("_echoUV");
            // Advances the y offset by uvScrollSpeed units per second.
            v.y += Time.deltaTime * uvScrollSpeed;
            signRenderer.materials[screenMaterialIndex].SetVector("_echoUV", v);
        }
    }

    public void Hit()
    {
        hitTimes++;
        
        // Once the count passes requiredHits, further hits neither start nor extend a flicker.
        if(hitTimes <= requiredHits)
        {
            if (!doingHit)
            {
                StartCoroutine(HitRoutine());
            }
            else
            {
                // A hit during a running flicker restarts its countdown instead of starting a
                // second coroutine.
                flashTimer = flashTime;
            }
        }
    }

    IEnumerator HitRoutine()
    {
        doingHit = true;
        flashTimer = flashTime;
        while (flashTimer > 0)
        {
            if (signRenderer.materials[screenMaterialIndex].HasProperty("_echoMix"))
            {
                // Noise plus a fading term, e.g. flashTime 1, flashTimer 0.5, not extreme:
                // Random.value + 0.25.
                signRenderer.materials[screenMaterialIndex].SetFloat("_echoMix", Random.value + (flashTimer / flashTime) * (extremeFlash ? 1 : 0.5f));
            }
            flashTimer -= Time.deltaTime;
            yield return null;
        }

        // Checked after the flicker, so hits landing mid-flicker count toward the payout.
        if (hitTimes < requiredHits)
        {
            RemoveHighlight();
        }
        else
        {
            Highlight();
        }

        doingHit = false;
    }

    /// <summary>
    /// Looks up the pool by poolName on first use, then reuses it. Returns null and logs an error
    /// if the pool gives nothing or the object lacks INFExplosion.
    /// </summary>
    protected INFExplosion SetupExplosion()
    {
        if (!pool)
        {
            pool = INFPoolManager.instance.GetPool(poolName);
        }

        INFPoolObject poolObj = pool.Withdraw();
        if (!poolObj)
        {
            Debug.LogError(name + " got no wreckingmodel");
            return null;
        }
        INFExplosion expl = poolObj.GetComponent<INFExplosion>();
        if (!expl)
        {
            Debug.LogError(poolObj.name + " got no explosion");
            return null;
        }

        expl.transform.position = cokeFountainPoint.position;
        return expl;
    }

    void Highlight()
    {
        INFExplosion expl = SetupExplosion();

        if (expl != null)
        {
            // Aims the explosion's up axis along the fountain point's forward direction.
            expl.transform.up = cokeFountainPoint.forward;
            expl.StartPlaying();
        }

        SpecialPowerManager.instance.AddSpecialPower(special);
        INFScoreManager.instance.AddScore(score, cokeFountainPoint.position);

        if (signRenderer.materials[screenMaterialIndex].HasProperty("_echoMix"))
        {
            // 0.3 marks the paid-out state, against 1 for the unhit state set in RemoveHighlight.
            signRenderer.materials[screenMaterialIndex].SetFloat("_echoMix", 0.3f);
        }
    }

    void RemoveHighlight()
    {
        if (signRenderer.materials[screenMaterialIndex].HasProperty("_echoMix"))
        {
            signRenderer.materials[screenMaterialIndex].SetFloat("_echoMix", 1);
        }
    }

    public void myReset()
    {
        doingHit = false;
        RemoveHighlight();
        hitTimes = 0;
    }
}
