/*
 * A New Game menu entry: choosing it turns arcade mode off, moves to the NewGame screen and
 * returns true.
 */
using Microsoft.Xna.Framework;

namespace BorderWars.Menus
{
    class NewgameMenuOption : MenuOption
    {
        public NewgameMenuOption()
            : base("New Game")
        {

        }

        public override bool DoAction()
        {
            GameState.Arcade = false;
            GameState.CurrentScreen = GameState.Screens.NewGame;
            return true;
        }
    }
}
