/*
 * Menu entry labelled Arcade Mode that sets arcade mode, switches to the new-game screen and
 * returns true.
 */
namespace BorderWars.Menus
{
	class ArcadeMenuOption : MenuOption
	{
		public ArcadeMenuOption()
			: base("Arcade Mode")
		{
		}

		public override bool DoAction()
		{
			GameState.Arcade = true;
			GameState.CurrentScreen = GameState.Screens.NewGame;
			return true;
		}
	}
}
