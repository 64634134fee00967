// Stand-in for the Unity engine's UnityEngine.Rendering and UnityEngine.TextCore types, not the engine itself.
namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.TextCore
{
    /// <summary>Font face metrics; the scripts only import this namespace.</summary>
    public struct FaceInfo
    {
    }
}
