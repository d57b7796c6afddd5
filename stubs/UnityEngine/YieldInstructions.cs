// Stand-in for Unity's yield instructions (plain: the host's loop reads them).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    /// <summary>
    /// This lacks the allowSceneActivation property and the completed event that Unity's
    /// AsyncOperation offers.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int frames;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
