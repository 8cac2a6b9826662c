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
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                // Disabling sends no OnDisable and leaves enableSent set, so enabling again sends
                // no second OnEnable. Unity sends OnDisable on disabling and OnEnable each time
                // the script is turned back on in an active object.
                if (isEnabled == value) return;
                isEnabled = value;
                if (value) Engine.Wake(owner);
            }
        }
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

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, due = Time.time + time });
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
