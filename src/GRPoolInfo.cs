/// <summary>
/// Pairs a pool identity with its pool for the manager's inspector list.
/// </summary>
[System.Serializable]
public class GRPoolInfo {
	public GRPoolIdentity identity;
	public GRDynamicLevelObjectPool pool;
}
