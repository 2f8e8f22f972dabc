// Stand-in for the Unity engine: textures (placeholder until written).
namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { public Texture2D(int width, int height) { } }
}
