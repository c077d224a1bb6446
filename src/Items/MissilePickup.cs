/*
 * A collectible item worth 35 points. Collecting it runs the base Item handling and then adds two
 * to the shared GameState missile count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;


namespace BorderWars.Items
{
    class MissilePickup : Item
    {
        public MissilePickup(Level level, Vector2 position)
            : base(level, position, "Sprites/missile")
        {
            this.PointValue = 35;
        }

        public override void OnCollected(Player collectedBy)
        {
            base.OnCollected(collectedBy);
            GameState.Missiles += 2;
        }
    }
}
