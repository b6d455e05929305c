/*
 * Game record that adds an id, a state string and a star count to the shared fields.
 */
namespace Template.Helpers
{
	public class Game : DbItem
	{
		public int gameId;
		public string gameState;
		public int stars;
	}
}
