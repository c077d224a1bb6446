/*
 * A menu entry labeled "Exit Game" whose action switches GameState to the GameExit screen and
 * returns true.
 */
namespace BorderWars.Menus
{
	class MainexitgameMenuOption:MenuOption
	{
		public MainexitgameMenuOption():base("Exit Game")
		{
		}
		
		public override bool DoAction(){
			GameState.CurrentScreen = GameState.Screens.GameExit;
			return true;
		}
	}
}
