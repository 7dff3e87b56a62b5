/*
 * Models one landing pad built from five stacked layers, each with its own animation and landing
 * radius. The logic manager resets it and asks GetRadius for the current hit radius. It calls
 * Bounce when the player lands here, DropLayer when the player lands elsewhere, and TickPlatform
 * every frame to advance the slide out of view. A bounced platform is marked used, plays its
 * bounce, drops every remaining layer and slides away, while DropLayer peels off the topmost layer
 * and steps the radius down.
 */
using System.Collections;
using UnityEngine;

public class UNCCZ2Platform : MonoBehaviour {

    [SerializeField]
    private bool drawRadius0;
    public float radius0;
    [SerializeField]
    private bool drawRadius1;
    public float radius1;
    [SerializeField]
    private bool drawRadius2;
    public float radius2;
    [SerializeField]
    private bool drawRadius3;
    public float radius3;
    [SerializeField]
    private bool drawRadius4;
    public float radius4;

    [SerializeField]
    private Animation pad0Animation;
    [SerializeField]
    private string bounce0Name;
    [SerializeField]
    private string idle0Name;
    [SerializeField]
    private string death0Name;

    [SerializeField]
    private Animation pad1Animation;
    [SerializeField]
    private string idle1Name;
    [SerializeField]
    private string death1Name;

    [SerializeField]
    private Animation pad2Animation;
    [SerializeField]
    private string idle2Name;
    [SerializeField]
    private string death2Name;

    [SerializeField]
    private Animation pad3Animation;
    [SerializeField]
    private string idle3Name;
    [SerializeField]
    private string death3Name;

    [SerializeField]
    private Animation pad4Animation;
    [SerializeField]
    private string idle4Name;
    [SerializeField]
    private string death4Name;

    [SerializeField]
    private float moveTime;
    
    /// <summary>
    /// Captured in Awake and restored by ResetPlatform.
    /// </summary>
    private Vector3 startPos;
    
    private bool moving = false;
    private Vector3 origin;
    private Vector3 targetPos;
    
    private float movedTime;

    /// <summary>
    /// Index of the topmost remaining layer: 4 after reset, lowered by one per DropLayer call, read
    /// by GetRadius and BounceRoutine.
    /// </summary>
    private int layersLeft;
    private bool beenUsed = false;

    private void Awake() {
        startPos = transform.localPosition;
    }

    public void ResetPlatform() {
        pad0Animation.gameObject.SetActive(true);
        pad1Animation.gameObject.SetActive(true);
        pad2Animation.gameObject.SetActive(true);
        pad3Animation.gameObject.SetActive(true);
        pad4Animation.gameObject.SetActive(true);
        pad0Animation.Play(idle0Name);
        pad1Animation.Play(idle1Name);
        pad2Animation.Play(idle2Name);
        pad3Animation.Play(idle3Name);
        pad4Animation.Play(idle4Name);
        transform.localPosition = startPos;
        moving = false;
        layersLeft = 4;
        beenUsed = false;

    }

    public void TickPlatform() {
        // Lerps over moveTime seconds and snaps to targetPos once progress reaches 1. A moveTime
        // of 0 gives infinite or NaN progress, which fails the < 1 test and snaps at once.
        if (moving) {
            movedTime += Time.deltaTime;
            float moveProgress = movedTime / moveTime;
            if (moveProgress < 1) {
                transform.localPosition = Vector3.Lerp(origin, targetPos, moveProgress);
            }
            else {
                transform.localPosition = targetPos;
                moving = false;
            }
        }
    }

    public float GetRadius() {
        if (beenUsed) {
            // -1 is below any distance, so a landing here is always a miss until ResetPlatform.
            return -1;
        }
        // 4 layers give radius4, down to 1 giving radius1; 0 and any negative count fall to
        // radius0.
        switch (layersLeft) {
            case 4:
                return radius4;
            case 3:
                return radius3;
            case 2:
                return radius2;
            case 1:
                return radius1;
            default:
                return radius0;
        }
    }

    public void Bounce() {
        // Marked used before the animation, so a landing during the bounce already misses.
        beenUsed = true;
        StartCoroutine(BounceRoutine());
    }

    private IEnumerator BounceRoutine() {
        UNCGameAudioManager.instance.sfxCZ2Bounce.Play();
        pad0Animation.Play(bounce0Name);
        
        while (pad0Animation.IsPlaying(bounce0Name)) {
            yield return null;
        }
        
        // Read after the bounce animation, so layers that other bounces dropped meanwhile are not
        // dropped again; every layer from 0 up to the current top is removed.
        switch (layersLeft) {
            case 4:
                StartCoroutine(DropLayer0());
                StartCoroutine(DropLayer1());
                StartCoroutine(DropLayer2());
                StartCoroutine(DropLayer3());
                StartCoroutine(DropLayer4());
                break;
            case 3:
                StartCoroutine(DropLayer0());
                StartCoroutine(DropLayer1());
                StartCoroutine(DropLayer2());
                StartCoroutine(DropLayer3());
                break;
            case 2:
                StartCoroutine(DropLayer0());
                StartCoroutine(DropLayer1());
                StartCoroutine(DropLayer2());
                break;
            case 1:
                StartCoroutine(DropLayer0());
                StartCoroutine(DropLayer1());
                break;
            case 0:
                StartCoroutine(DropLayer0());
                break;
        }

        LeaveScene();
    }
    
    public void DropLayer() {
        // Drops only the top layer; e.g. a fresh platform drops pad4 and goes to 3, so GetRadius
        // returns radius3. Below 0 no case matches, nothing animates and the count keeps falling.
        switch (layersLeft) {
            case 4:
                StartCoroutine(DropLayer4());
                break;
            case 3:
                StartCoroutine(DropLayer3());
                break;
            case 2:
                StartCoroutine(DropLayer2());
                break;
            case 1:
                StartCoroutine(DropLayer1());
                break;
            case 0:
                StartCoroutine(DropLayer0());
                break;
        }
        layersLeft--;
    }

    private IEnumerator DropLayer0() {
        pad0Animation.Play(death0Name);
        // Waits until the death clip's time reaches its length, then hides that layer's object.
        while (pad0Animation[death0Name].time < pad0Animation[death0Name].length) {
            yield return null;
        }
        pad0Animation.gameObject.SetActive(false);
    }

    private IEnumerator DropLayer1() {
        pad1Animation.Play(death1Name);
        while (pad1Animation[death1Name].time < pad1Animation[death1Name].length) {
            yield return null;
        }
        pad1Animation.gameObject.SetActive(false);
    }

    private IEnumerator DropLayer2() {
        pad2Animation.Play(death2Name);
        while (pad2Animation[death2Name].time < pad2Animation[death2Name].length) {
            yield return null;
        }
        pad2Animation.gameObject.SetActive(false);
    }

    private IEnumerator DropLayer3() {
        pad3Animation.Play(death3Name);
        while (pad3Animation[death3Name].time < pad3Animation[death3Name].length) {
            yield return null;
        }
        pad3Animation.gameObject.SetActive(false);
    }

    private IEnumerator DropLayer4() {
        pad4Animation.Play(death4Name);
        while (pad4Animation[death4Name].time < pad4Animation[death4Name].length) {
            yield return null;
        }
        pad4Animation.gameObject.SetActive(false);
    }

    public void LeaveScene() {
        moving = true;
        movedTime = 0;
        origin = transform.localPosition;
        // An absolute local position of (0, -30, 0), not an offset from origin, so the platform
        // also slides to x = 0 and z = 0.
        targetPos = new Vector3(0f,-1f,0f).normalized * 30;
    }

    /// <summary>
    /// Editor spheres for each radius whose draw flag is set.
    /// </summary>
    private void OnDrawGizmosSelected() {
        if (drawRadius0) {
            Gizmos.DrawSphere(transform.position, radius0);
        }
        if (drawRadius1) {
            Gizmos.DrawSphere(transform.position, radius1);
        }
        if (drawRadius2) {
            Gizmos.DrawSphere(transform.position, radius2);
        }
        if (drawRadius3) {
            Gizmos.DrawSphere(transform.position, radius3);
        }
        if (drawRadius4) {
            Gizmos.DrawSphere(transform.position, radius4);
        }
    }
}
