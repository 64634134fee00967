// Stand-in for the Shapes vector drawing library (Shapes), not the library itself: the project only imports the namespace.
using UnityEngine;

namespace Shapes
{
    public class ShapeRenderer : MonoBehaviour
    {
    }
}
