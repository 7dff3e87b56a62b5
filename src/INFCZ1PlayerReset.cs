/*
 * When INFCZ1Game ends, snaps both assigned transforms to their parents' origins. It listens from
 * Awake, independent of the game's initialize cycle.
 */
using UnityEngine;

public class INFCZ1PlayerReset : MonoBehaviour {

    [SerializeField]
    private Transform cole;
    [SerializeField]
    private Transform JackAndDaxter;

    private void Awake() {
        INFCZ1Game.onGameEnd += this.GameEnd;
    }

    private void OnDestroy() {
        INFCZ1Game.onGameEnd -= this.GameEnd;
    }

    private void GameEnd() {
        this.JackAndDaxter.localPosition = Vector3.zero;
        this.cole.localPosition = Vector3.zero;
    }
}
