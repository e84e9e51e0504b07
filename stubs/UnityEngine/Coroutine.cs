// Stand-in for Unity's Coroutine and the yield instructions the scripts use.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int lastFrame;
        internal Wait wait;
        internal double until;

        internal enum Wait
        {
            NextFrame,
            ScaledTime,
            RealTime,
            FixedUpdate
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
