/// <summary>
/// The two scenes the game names: PlayerSelection and GamePlay.
/// </summary>
public enum Scenes
{
    PlayerSelection,
    GamePlay
}
