// Engine stand-in: the members that the UNC scripts call beyond the core. (Animation.CrossFadeQueued(string),
// which UNC calls too, is in AddedInf.cs.)
namespace UnityEngine
{
}
