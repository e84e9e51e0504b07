// Stand-in for Unity's Time; the host's loop (Engine) advances it.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        static float fixedStep = 1f / 60f;

        public static float time => (float)(Engine.inFixedStep ? Engine.fixedTime : Engine.time);
        public static float deltaTime => Engine.inFixedStep ? fixedStep : Engine.deltaTime;
        public static float unscaledDeltaTime => Engine.unscaledDeltaTime;

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }

        public static float fixedDeltaTime
        {
            get => fixedStep;
            set => fixedStep = value < 0.0001f ? 0.0001f : value;
        }

        internal static void Reset()
        {
            scale = 1f;
            fixedStep = 1f / 60f;
        }
    }
}
