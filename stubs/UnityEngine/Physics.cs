// Stand-in for the Unity engine: physics (placeholder until written).
namespace UnityEngine
{
    public struct LayerMask { public static int NameToLayer(string n) { return 0; } }
}
