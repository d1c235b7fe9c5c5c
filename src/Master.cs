/// <summary>
/// The game's state, read by every part that runs only while the game does.
/// </summary>
public static class Master
{
	public static GameState GameState;
}

public enum GameState
{
	Ready,
	Running
}
