// Stand-in for Unity's Component, Behaviour and MonoBehaviour (stubs/, not Unity's code): a part of a
// GameObject that forwards the GameObject's members; MonoBehaviour adds coroutines and Invoke by name.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public Component GetComponent(System.Type type) { return owner.GetComponent(type); }

        public bool TryGetComponent<T>(out T component) { return owner.TryGetComponent(out component); }

        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { owner.SendMessage(methodName); }

        public bool CompareTag(string tag) { return owner.tag == tag; }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (value) Engine.Wake(owner);
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && owner.activeInHierarchy; } }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour runner;
        internal object waitingFor;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool finished;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine, runner = this };
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.finished = true; }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.coroutines)
            {
                if (co.routine == routine) co.finished = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines)
            {
                if (co.runner == this) co.finished = true;
            }
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, due = Time.time + time });
        }

        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == this); }

        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.target == this && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
