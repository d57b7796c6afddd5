// Stand-in for UnityEngine.Animator (plain: plays a state by name and reports it; no clips run).
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        string state = "";
        public float speed = 1f;

        public void Play(string stateName)
        {
            state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name)
        {
            return state == name;
        }
    }
}
