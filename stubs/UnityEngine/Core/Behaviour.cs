// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions (Unity is not on this machine).
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value) =>
            Coroutines.Start(this, Messages.Call(this, methodName, value) as IEnumerator, methodName);
        public void StopCoroutine(string methodName) => Coroutines.Stop(c => c.owner == this && c.method == methodName);
        public void StopAllCoroutines() => Coroutines.Stop(c => c.owner == this);
        public void Invoke(string methodName, float time) => World.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => World.invokes.RemoveAll(i => i.mb == this && i.method == methodName);
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator body;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float t; public WaitForSeconds(float seconds) => t = seconds; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> p;
        public WaitUntil(Func<bool> predicate) => p = predicate;
        public override bool keepWaiting => !p();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double end = -1; readonly float t;
        public WaitForSecondsRealtime(float time) => t = time;
        public override bool keepWaiting
        {
            // The real time counted here advances only by each host frame's delta, not by the wall
            // clock as in Unity.
            get { if (end < 0) end = Time.realtime + t; if (Time.realtime < end) return true; end = -1; return false; }
        }
    }
}
