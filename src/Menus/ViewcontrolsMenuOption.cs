/*
 * Menu entry labelled Controls that sets the current level's ShowControls flag when chosen and
 * returns true.
 */
using Microsoft.Xna.Framework;

namespace BorderWars.Menus
{
    class ViewcontrolsMenuOption : MenuOption
    {
        public ViewcontrolsMenuOption()
            : base("Controls")
        {
        }

        public override bool DoAction()
        {
            GameState.CurrentLevel.ShowControls = true;

            return true;
        }
    }
}
