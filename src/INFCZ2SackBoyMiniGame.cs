/*
 * Lets the player throw stickers with the left mouse button during the CZ2 game. A click casts a
 * ray from useCamera through the cursor, and whatever it hits within stickerRange on
 * stickerHitLayers receives a sticker. Setup is chained: Awake hooks onInitialize and
 * onDeinitialize, and Initialize then hooks the activate, deactivate, start and end events.
 * mActive gates input, while sackBoyMiniGame is a separate public flag that is true only between
 * game start and game end. Surfaces with INFCZ2StickerHit produce their own sticker; any other
 * surface gets one from defaultStickerPool, placed at the hit point.
 */
using UnityEngine;

public class INFCZ2SackBoyMiniGame : MonoBehaviour {
	/// <summary>
	/// Set by Awake, so the most recently awakened component becomes the instance.
	/// </summary>
	public static INFCZ2SackBoyMiniGame instance;
	
	public bool sackBoyMiniGame = false;
	
	[SerializeField] private Camera useCamera;
	[SerializeField] private LayerMask stickerHitLayers;
	[SerializeField] private INFPool defaultStickerPool;
	[SerializeField] private float stickerRange;
	[SerializeField] private string stickerSound;
    bool mActive = false;
	
	void Awake() {
		
		// The earlier instance's component is destroyed at once, before this one takes its place.
		if(instance) {
			DestroyImmediate(instance);
		}
		
		instance = this;	

		INFCZ2Game.onInitialize += Initialize;
		INFCZ2Game.onDeinitialize += Deinitialize;
	}
	
	void OnDestroy() {
		INFCZ2Game.onInitialize -= Initialize;
        INFCZ2Game.onDeinitialize -= Deinitialize;
		// Called here as well, so the game-level handlers are removed even if onDeinitialize never
		// fires; removing a delegate that was never added does nothing.
		Deinitialize();
	}
	
	private void Initialize() {
		INFCZ2Game.onActivateGame += Activate;
		INFCZ2Game.onDeactivateGame += DeActivate;

        INFCZ2Game.onGameStart += GameStart;
        INFCZ2Game.onGameEnd += GameEnd;
	}
	
	private void Deinitialize() {
		INFCZ2Game.onActivateGame -= Activate;
		INFCZ2Game.onDeactivateGame -= DeActivate;

        INFCZ2Game.onGameStart -= GameStart;
        INFCZ2Game.onGameEnd -= GameEnd;
	}
	
	private void Activate() {
        mActive = true;
    }

    private void DeActivate() {
        mActive = false;
    }

    private void GameStart() {
		sackBoyMiniGame = true;
	}
	
	private void GameEnd() {
		sackBoyMiniGame = false;
	}
	
	void Update () {
        if (!mActive) {
            return;
        }
        if (Input.GetMouseButtonDown(0)) {
            ThrowSticker();
        }
	}
	
	void ThrowSticker() {
		Ray ray = useCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The bool result is ignored; on a miss hit keeps its default with a null collider, so the
        // check below covers misses.
        Physics.Raycast(ray, out hit, stickerRange, stickerHitLayers);

        if (hit.collider) {
            INFCZ2Sticker sticky = null;
            INFCZ2StickerHit stickyHit = hit.collider.gameObject.GetComponent<INFCZ2StickerHit>();
            if (stickyHit) {
                // The surface decides which pool the sticker comes from and whether it follows the
                // surface.
                sticky = stickyHit.StickerHit(hit);
            } else {
                Debug.Log("Hit non-StickerHit " + hit.collider.name);
				INFPoolObject newSticky = defaultStickerPool.Withdraw();
				if (newSticky) {
					newSticky.transform.position = hit.point;
					// Forward is aimed along the surface normal, and the ray direction serves as
					// the up hint, so the sticker's roll follows the throw.
					newSticky.transform.LookAt(newSticky.transform.position + hit.normal,ray.direction);
					sticky = newSticky.GetComponent<INFCZ2Sticker>();
				}
            }

            // Sound and random roll happen only when a sticker was actually placed, not when a
            // pool was empty.
            if (sticky) {
                AudioManager.instance.Play(stickerSound);
                sticky.LimitedRotate();
            }
        }
	}
}
