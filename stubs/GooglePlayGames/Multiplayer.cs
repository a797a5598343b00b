// Stand-in for the Google Play Games plug-in: multiplayer types named by the game's delegates.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }

	public class TurnBasedMatch { }
}
