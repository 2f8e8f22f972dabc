// Stand-in for the Unity engine: WWW (placeholder until written).
namespace UnityEngine
{
    public class WWW { public bool isDone; }
}
