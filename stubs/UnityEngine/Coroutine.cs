// Stand-in for Unity's Coroutine and the yield instructions the scripts use.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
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

    /// <summary>
    /// Unity's WaitForSeconds derives from YieldInstruction; this one derives from object.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public sealed class WaitForFixedUpdate
    {
    }
}
