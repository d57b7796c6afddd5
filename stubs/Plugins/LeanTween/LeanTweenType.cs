// Stand-in for LeanTween's easing names (plain; only those the game uses).
public enum LeanTweenType
{
    linear,
    easeOutBounce,
    easeInOutBack
}
