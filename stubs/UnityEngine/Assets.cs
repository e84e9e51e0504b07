// Stand-ins for Unity's asset types, which hold no data here.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }
}
