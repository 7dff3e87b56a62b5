/*
 * An immutable spawn placement: a position relative to its spline's transform, a rotation, and a
 * pool identity.
 */
using UnityEngine;

public struct GRSpawnLocale {
	public readonly Vector3 position;
	public readonly Quaternion rotation;
	public readonly GRPoolIdentity poolID;

	public GRSpawnLocale(Vector3 pos, Quaternion rot, GRPoolIdentity id) {
		position = pos;
		rotation = rot;
		poolID = id;
	}
}
