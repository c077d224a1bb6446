/*
 * Two menu entries: one unpauses the running game, and the other opens the load screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BorderWars.Menus
{
    class ReturntogameMenuOption : MenuOption
    {
        BorderWars game;

        public ReturntogameMenuOption(BorderWars game) : base("Resume Game") 
        {
            this.game = game;
        }

        public override bool DoAction()
        {
            InputHelper.Reset();
            // Input is cleared and the music volume is scaled up fourfold before the game
            // unpauses.
            MediaPlayer.Volume *= 4;
            game.Paused = false;
            return true;
        }
    }

    class ContinueMenuOption : MenuOption
    {
        public ContinueMenuOption()
            : base("Continue")
        {
        }

        public override bool DoAction()
        {
            
            // For LoadGame, the CurrentScreen setter resets input and sets repeat but leaves the
            // current song playing.
            GameState.CurrentScreen = GameState.Screens.LoadGame;
            return true;
        }
    }
}
