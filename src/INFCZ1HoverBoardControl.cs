/*
 * Moves this object toward the mouse while the left button is held. It does so only between
 * INFCZ1Game's activate and deactivate events, which it subscribes to when the game initializes.
 */
using UnityEngine;

public class INFCZ1HoverBoardControl : MonoBehaviour {

    [SerializeField]
    private float screenDepth;
    [SerializeField]
    private float speed;
    [SerializeField]
    private Camera miniGameCamera;

    private bool mActive;

    private void Awake() {
        INFCZ1Game.onInitialize += this.Initialize;
        INFCZ1Game.onDeinitialize += this.Deinitialize;
    }

    private void OnDestroy() {
        INFCZ1Game.onInitialize -= this.Initialize;
        INFCZ1Game.onDeinitialize -= this.Deinitialize;
        // Also drops the activation handlers in case the game never deinitialized; removing a
        // handler that is not subscribed does nothing.
        this.Deinitialize();
    }

    private void Initialize() {
        INFCZ1Game.onActivateGame += this.Activate;
        INFCZ1Game.onDeactivateGame += this.Deactivate;
    }

    private void Deinitialize() {
        INFCZ1Game.onActivateGame -= this.Activate;
        INFCZ1Game.onDeactivateGame -= this.Deactivate;
    }

    private void Activate() {
        mActive = true;
    }

    private void Deactivate() {
        mActive = false;
    }

    private void Update() {
        if(!mActive) {
            return;
        }

        Vector3 newPosition = this.transform.position;
        if(Input.GetMouseButton(0)) {
            newPosition = this.miniGameCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.screenDepth));
            // Each frame covers speed × deltaTime of the gap. With speed 5 and a 0.02 s frame,
            // that is 10 % of the distance, so the motion eases in as the object nears the
            // pointer.
            Vector3 delta = (newPosition - this.transform.position) * this.speed * Time.deltaTime;
            this.transform.position += delta;
        }
    }
}
