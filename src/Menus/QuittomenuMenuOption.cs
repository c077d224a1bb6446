namespace BorderWars.Menus
{
    class QuittomenuMenuOption : MenuOption
    {
        public QuittomenuMenuOption()
            : base("Main Menu")
        {

        }

        /// <summary>
        /// The performed action for this menu option is to move to the main menu.
        /// </summary>
        /// <returns>If you could move back to the main menu, then true. Else, false.</returns>
        public override bool DoAction()
        {
            // Only asks the level to leave; the level carries out the exit.
            GameState.CurrentLevel.ConfirmExitToMenu = true;
            return true;
        }
    }
}
