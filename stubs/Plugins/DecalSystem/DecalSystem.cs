// Stand-in for the decal system library: the scripts only import its namespace and call nothing of it.
namespace DecalSystem
{
	/// <summary>Holds the namespace in the compiled library, as a namespace with no type is not kept.</summary>
	internal static class Library
	{
	}
}
