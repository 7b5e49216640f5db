// Stand-in for UnityEngine.Rendering, which ComicTimeline.cs only names in a `using` line; it holds one internal marker type, because a namespace with no type in it does not exist for another assembly.
namespace UnityEngine.Rendering {
	internal static class NamespaceMarker { }
}
