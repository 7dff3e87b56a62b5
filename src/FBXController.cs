/*
 * Makes a rig's bone transforms copy the pose of same-named transforms from another hierarchy, and
 * can make the whole object track one Transform through FollowNode. Awake gathers the bones and
 * must run before FollowBones. FollowBones pairs each bone and turns off the legacy Animation
 * component, LateUpdate copies poses each frame while following, and BreakUp clears every pairing
 * and turns animation back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class FBXController : MonoBehaviour
{
	struct NodeData
	{
		public Transform node;
		public Transform follow;

		public NodeData(Transform node)
		{
			this.node = node;
			follow = null;
		}

		public void Update()
		{
			if (follow != null)
			{
				node.position = follow.position;
				node.rotation = follow.rotation;
				node.localScale = follow.localScale;
			}
		}
	}

	List<NodeData> bones;
	FollowNode self;

	bool isFollowing;

	void Awake()
	{
		bones = new List<NodeData>();
		Misc.ExecuteRecursiveOnChildren(transform, (child) =>
			{
				// Any transform passed in whose name contains "Bone" becomes a driven bone.
				if (child.name.Contains("Bone"))
				{
					Transform bone = child;
					bones.Add(new NodeData(bone));
				}
			});

		self = GetComponent<FollowNode>();
		if (self == null)
			self = gameObject.AddComponent<FollowNode>();
		self.enabled = false;

		isFollowing = false;
	}

	public void FollowBones(List<Transform> bonesToFollow)
	{
		isFollowing = true;
		for (int i = 0; i < bones.Count; ++i)
		{
			NodeData bone = bones[i];
			for (int j = 0; j < bonesToFollow.Count; ++j)
			{
				Transform current = bonesToFollow[j];
				if (Misc.CompareString(bone.node.name, current.name))
				{
					// Only the first matching transform in the list is used; bones with no match
					// keep whatever follow they already had.
					bone.follow = current;
					break;
				}
			}
			// NodeData is a struct, so the modified copy must be written back to the list.
			bones[i] = bone;
		}

		if (animation)
			animation.enabled = false;
	}

	public void FollowSelf(Transform trans)
	{
		self.Node = trans;
		self.enabled = true;
	}

	public void BreakUpSelf()
	{
		self.Node = null;
		self.enabled = false;
	}

	public void BreakUp()
	{
		isFollowing = false;
		
		for (int i = 0; i < bones.Count; ++i)
		{
			NodeData bone = bones[i];
			bone.follow = null;
			bones[i] = bone;
		}
		
		if (animation)
			animation.enabled = true;
		
		BreakUpSelf();
	}

	void LateUpdate()
	{
		if (!isFollowing)
			return;

		for (int i = 0; i < bones.Count; ++i)
			bones[i].Update();
	}

	static void UpdateBone(NodeData bone)
	{
		if (bone.follow != null)
		{
			bone.node.position = bone.follow.position;
			bone.node.rotation = bone.follow.rotation;
			bone.node.localScale = bone.follow.localScale;
		}
	}
}
