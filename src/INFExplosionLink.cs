using UnityEngine;

/// <summary>
/// Places a pooled explosion from the pool named poolName at explosionPoint when its destructible
/// breaks.
/// </summary>
public class INFExplosionLink : MonoBehaviour {

    [SerializeField]
    private string poolName;
    [SerializeField]
    private Transform explosionPoint;

    private INFPool pool;

    public virtual void CreateExplosion() {
        INFExplosion explosion = SetupExplosion();
        if (explosion != null) {
            explosion.StartPlaying();
        }
    }

    /// <summary>
    /// Null, with an error, when there is no pool or it is empty.
    /// </summary>
    protected INFExplosion SetupExplosion() {
        if (!pool) {
            pool = INFPoolManager.instance.GetPool(poolName);
        }
        if (!pool) {
            return null;
        }
        INFPoolObject poolObj = pool.Withdraw();
        if (!poolObj) {
            Debug.LogError(name + " got no explosion");
            return null;
        }
        INFExplosion expl = poolObj.GetComponent<INFExplosion>();
        if (!expl) {
            Debug.LogError(poolObj.name + " got no explosion");
            return null;
        }
        expl.transform.position = explosionPoint ? explosionPoint.position : transform.position;
        return expl;
    }
}
