// Stand-in for UnityEngine.Input (plain: keys the host holds, down on the first frame they are held).
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Host.held.Contains(key) && !Host.heldBefore.Contains(key);
        }
    }

    public enum KeyCode
    {
        None, Escape, Space, Return, Tab, Backspace, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }
}
