// Stand-in for Unity's MonoBehaviour: script lifecycle state, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool live;
        internal bool started;
        internal bool startQueued;
        internal List<Coroutine> running = new List<Coroutine>();
        internal Action updateCall;
        internal Action lateUpdateCall;
        internal Action fixedUpdateCall;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
    }
}
