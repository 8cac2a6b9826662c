// Stand-in for Unity's AsyncOperation (stubs/, not Unity's code): something a coroutine can wait on
// with `yield return`; the coroutine goes on in the first frame in which isDone is true.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get { return true; } }
    }

    public class YieldInstruction
    {
    }
}
