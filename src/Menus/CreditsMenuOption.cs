/*
 * Menu entry labelled Credits. Its DoAction switches the current screen to the credits screen and
 * returns true to its caller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Menus
{
	class CreditsMenuOption : MenuOption
	{
		public CreditsMenuOption()
			: base("Credits")
		{ }

		public override bool DoAction()
		{
			GameState.CurrentScreen = GameState.Screens.Credits;
			return true;
		}
	}
}
