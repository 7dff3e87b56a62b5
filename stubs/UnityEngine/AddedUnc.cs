// Engine stand-in: the members that the UNC scripts call beyond the core.
namespace UnityEngine
{
	public partial class Animation
	{
		public AnimationState CrossFadeQueued(string stateName) { return PlayQueued(stateName); }
	}
}
