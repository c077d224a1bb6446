/*
 * A pickup worth 50 points that, once the base collection handling has run, adds one to the boost
 * count kept in the shared game state.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace BorderWars.Items
{
    class BoostPickup : Item
    {
        public BoostPickup(Level level, Vector2 position)
            : base(level, position, "Sprites/boost")
        {
            PointValue = 50;
        }

        public override void OnCollected(Player collectedBy)
        {
            base.OnCollected(collectedBy);

            GameState.Boosts += 1;
        }
    }
}
