/// <summary>
/// Names a pool of GRDynamicObjectManager: one per kind of pooled level object.
/// </summary>
public enum GRPoolIdentity {
	ScoreCrystal,
	SuperOrb,
	Nevi,
	Danger,
	CZ1ScoreCrystal,
	CZ2ScoreCrystal
}
