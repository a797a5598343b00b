/// <summary>
/// The screen height that font sizes are authored for.
/// </summary>
public class GameSettings
{
	public static int defaultScreenHeight = 480;
}
