/*
 * Stretches a two-point line renderer between the start and end transforms while the CZ1 game is
 * active. It uses the same initialize and activate event chain as the other CZ1 components. The
 * ends are set in LateUpdate, so the line matches where both transforms were moved during this
 * frame's Update calls.
 */
using UnityEngine;

public class INFLineRendererTargets : MonoBehaviour {
    [SerializeField] private LineRenderer lineRenderer;
    [SerializeField] private Transform start;
    [SerializeField] private Transform end;
	bool mActive = false;

    void Awake() {
        INFCZ1Game.onInitialize += Initialize;
        INFCZ1Game.onDeinitialize += Deinitialize;
    }

    void OnDestroy() {
        INFCZ1Game.onInitialize -= Initialize;
        INFCZ1Game.onDeinitialize -= Deinitialize;
        Deinitialize();
    }

    private void Initialize() {
        INFCZ1Game.onActivateGame += Activate;
        INFCZ1Game.onDeactivateGame += Deactivate;
    }

    private void Deinitialize() {
        INFCZ1Game.onActivateGame -= Activate;
        INFCZ1Game.onDeactivateGame -= Deactivate;
    }

    private void Activate() {
        mActive = true;
    }

    private void Deactivate() {
        mActive = false;
    }

    void LateUpdate() {
        if (!mActive) {
            return;
        }
        // Index 0 is the start and index 1 is the end; the renderer needs at least two positions.
        lineRenderer.SetPosition(0, start.position);
        lineRenderer.SetPosition(1, end.position);
    }
}
