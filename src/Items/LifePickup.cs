/*
 * When collected, this pickup runs the base Item handling and then adds one to the shared
 * GameState life count.
 */
using Microsoft.Xna.Framework;

namespace BorderWars.Items
{
    class LifePickup : Item
    {
        public LifePickup(Level level, Vector2 position)
            : base(level, position, "Sprites/life")
        {
            PointValue = 150;
        }

        public override void OnCollected(Player collectedBy)
        {
            base.OnCollected(collectedBy);
            GameState.Lives++;
        }
    }
}
