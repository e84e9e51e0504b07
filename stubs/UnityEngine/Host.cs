// Stand-in only: the host's side of the engine loop.
namespace UnityEngine
{
    public static class Host
    {
        public static bool QuitRequested { get; internal set; }

        public static void Frame() => Engine.Frame();

        public static void PressKey(KeyCode key) => Input.Press(key);

        public static void Reset()
        {
            Engine.Reset();
            Input.Reset();
            QuitRequested = false;
            Physics.Reset();
            PlayerPrefs.DropCache();
        }
    }
}
