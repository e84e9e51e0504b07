// Stand-in for Unity's KeyCode: the keys the game names.
namespace UnityEngine
{
    public enum KeyCode
    {
        H = 104,
        O = 111
    }
}
