namespace BorderWars.Menus
{
    class ExitgameMenuOption : MenuOption
    {
        public ExitgameMenuOption()
            : base("Exit Game")
        {

        }


        /// <summary>
        /// The performed action for this menu option is to exit back to the desktop.
        /// </summary>
        /// <returns>If you could exit, then true. Else, false.</returns>
        public override bool DoAction()
        {
            // Only asks the level to exit; the level confirms and closes the game.
            GameState.CurrentLevel.ConfirmExitGame = true;
            return true;
        }
    }
}
