/*
 * Marks a surface that supplies its own stickers from the pool named poolName. The pool is found
 * by GameObject.Find on the first hit and then cached. On a successful withdrawal it broadcasts
 * HitBySticker to this object and its children and places the sticker facing along the hit normal.
 * If thisMoves is set, the sticker follows this transform. The method returns null when the pool
 * gives no sticker.
 */
using UnityEngine;

public class INFCZ2StickerHit : MonoBehaviour {
    [SerializeField] private string poolName;
    /// <summary>
    /// When true, stickers placed here track this transform's later movement through SetFollow.
    /// </summary>
    [SerializeField] private bool thisMoves = false;
    protected INFPool stickerPool;

	public virtual INFCZ2Sticker StickerHit (RaycastHit hit) {
        Debug.Log("Hit StickerHit " + name);
        if (!stickerPool) {
            GameObject poolObject = GameObject.Find(poolName);
            if (poolObject) {
                stickerPool = poolObject.GetComponent<INFPool>();
                if (!stickerPool) {
                    Debug.LogError(poolObject.name + " has no INFPool Component");
                }
            } else {
                Debug.LogError(name + " found no StickerPool named: " + poolName);
            }
        }
        INFPoolObject newSticky = stickerPool.Withdraw();
        if (newSticky) {
            // Sent only after a sticker was obtained. DontRequireReceiver lets objects without the
            // method ignore it.
            BroadcastMessage("HitBySticker", SendMessageOptions.DontRequireReceiver);
            newSticky.transform.position = hit.point;
            newSticky.transform.LookAt(newSticky.transform.position + hit.normal);
            INFCZ2Sticker sticky = newSticky.GetComponent<INFCZ2Sticker>();
            
            if(thisMoves) {
                sticky.SetFollow(transform);
            }

            return sticky;
        }
        return null;
	}
}
