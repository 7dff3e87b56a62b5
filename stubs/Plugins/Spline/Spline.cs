// Stand-in for the spline library: a smooth curve through its nodes, parameterised by length.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A curve through the nodes (Catmull-Rom), closed back to the first node when autoClose.
/// A parameter of 0..1 is the share of the curve's length, so t * Length is the distance along it.
/// Positions are the nodes' world positions; orientations and custom values are blended between nodes.</summary>
public class Spline : MonoBehaviour
{
	public List<SplineNode> splineNodesArray = new List<SplineNode>();
	public bool autoClose = false;
	/// <summary>Samples per segment used to measure lengths.</summary>
	public int interpolationAccuracy = 16;

	/// <summary>The length of the whole curve.</summary>
	public float Length
	{
		get
		{
			float length = 0f;
			foreach (float l in SegmentLengths()) length += l;
			return length;
		}
	}

	public Vector3 GetPositionOnSpline(float param)
	{
		if (splineNodesArray.Count == 0) return transform.position;
		return PositionAt(param, SegmentLengths());
	}

	Vector3 PositionAt(float param, float[] lengths)
	{
		int segment;
		float u;
		Locate(param, lengths, out segment, out u);
		return PointOnSegment(segment, u);
	}

	public Quaternion GetOrientationOnSpline(float param)
	{
		if (splineNodesArray.Count == 0) return transform.rotation;
		int segment;
		float u;
		Locate(param, SegmentLengths(), out segment, out u);
		return Quaternion.Slerp(Node(segment).rotation, Node(segment + 1).rotation, u);
	}

	public float GetCustomValueOnSpline(float param)
	{
		if (splineNodesArray.Count == 0) return 0f;
		int segment;
		float u;
		Locate(param, SegmentLengths(), out segment, out u);
		int count = splineNodesArray.Count;
		float a = splineNodesArray[segment % count].customValue;
		float b = splineNodesArray[(segment + 1) % count].customValue;
		return Mathf.Lerp(a, b, u);
	}

	/// <summary>The parameter of the curve point nearest to point: a scan from start to end in steps,
	/// then iterations of finer scans around the best one.</summary>
	public float GetClosestPointParam(Vector3 point, int iterations, float start = 0f, float end = 1f, float step = 0.01f)
	{
		float best = start;
		if (splineNodesArray.Count == 0) return best;
		float bestDistance = float.MaxValue;
		float[] lengths = SegmentLengths();
		for (float t = start; t <= end + 1e-6f; t += step) Closer(point, Mathf.Min(t, end), lengths, ref best, ref bestDistance);
		for (int i = 0; i < iterations; i++)
		{
			float from = Mathf.Max(start, best - step);
			float to = Mathf.Min(end, best + step);
			step *= 0.1f;
			for (float t = from; t <= to + 1e-6f; t += step) Closer(point, Mathf.Min(t, to), lengths, ref best, ref bestDistance);
		}
		return best;
	}

	void Closer(Vector3 point, float t, float[] lengths, ref float best, ref float bestDistance)
	{
		float d = (PositionAt(t, lengths) - point).sqrMagnitude;
		if (d < bestDistance)
		{
			bestDistance = d;
			best = t;
		}
	}

	int SegmentCount
	{
		get
		{
			int count = splineNodesArray.Count;
			return count < 2 ? 0 : autoClose ? count : count - 1;
		}
	}

	/// <summary>The node's transform; indices run on around a closed curve and stop at the ends of an open one.</summary>
	Transform Node(int index)
	{
		int count = splineNodesArray.Count;
		if (autoClose) index = ((index % count) + count) % count;
		else index = Mathf.Clamp(index, 0, count - 1);
		return splineNodesArray[index].transform;
	}

	Vector3 PointOnSegment(int segment, float u)
	{
		Vector3 p0 = Node(segment - 1).position;
		Vector3 p1 = Node(segment).position;
		Vector3 p2 = Node(segment + 1).position;
		Vector3 p3 = Node(segment + 2).position;
		float u2 = u * u;
		float u3 = u2 * u;
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
	}

	float SegmentLength(int segment)
	{
		float length = 0f;
		Vector3 last = PointOnSegment(segment, 0f);
		for (int i = 1; i <= interpolationAccuracy; i++)
		{
			Vector3 next = PointOnSegment(segment, (float)i / interpolationAccuracy);
			length += (next - last).magnitude;
			last = next;
		}
		return length;
	}

	float[] SegmentLengths()
	{
		float[] lengths = new float[SegmentCount];
		for (int i = 0; i < lengths.Length; i++) lengths[i] = SegmentLength(i);
		return lengths;
	}

	/// <summary>Finds the segment and the place within it (0..1, by length) that the parameter names.</summary>
	void Locate(float param, float[] lengths, out int segment, out float u)
	{
		segment = 0;
		u = 0f;
		int segments = lengths.Length;
		if (segments == 0) return;

		float total = 0f;
		foreach (float l in lengths) total += l;
		float distance = Mathf.Clamp01(param) * total;

		for (segment = 0; segment < segments - 1 && distance > lengths[segment]; segment++) distance -= lengths[segment];
		if (lengths[segment] <= 0f) return;

		// Within the segment, the sample points measure out how far u has to go for that distance.
		Vector3 last = PointOnSegment(segment, 0f);
		for (int i = 1; i <= interpolationAccuracy; i++)
		{
			Vector3 next = PointOnSegment(segment, (float)i / interpolationAccuracy);
			float step = (next - last).magnitude;
			if (distance <= step || i == interpolationAccuracy)
			{
				u = Mathf.Clamp01((i - 1 + (step > 0f ? distance / step : 0f)) / interpolationAccuracy);
				return;
			}
			distance -= step;
			last = next;
		}
	}
}

/// <summary>A node of a spline: its transform gives the position and orientation there.</summary>
public class SplineNode : MonoBehaviour
{
	public float customValue = 0f;
}

namespace SplineUtilities
{
	public static class SplineUtils
	{
		/// <summary>Brings v into min..max: held at the ends (Once, Clamp), wrapped round (Loop) or
		/// bounced back (PingPong).</summary>
		public static float WrapValue(float v, float min, float max, WrapMode wrapMode)
		{
			float range = max - min;
			switch (wrapMode)
			{
				case WrapMode.Loop:
					return range <= 0f ? min : min + Mathf.Repeat(v - min, range);
				case WrapMode.PingPong:
					return range <= 0f ? min : min + Mathf.PingPong(v - min, range);
				default:
					return Mathf.Clamp(v, min, max);
			}
		}
	}
}
