/// <summary>
/// Holds one static string that any code can set and read; it is null until assigned.
/// </summary>
public static class GameState {

	public static string GameEndMessage;
}
