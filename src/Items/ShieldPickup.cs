/*
 * When collected, this pickup runs the base Item handling and then adds 25 to the shared GameState
 * shield total.
 */
using Microsoft.Xna.Framework;

namespace BorderWars.Items
{
    class ShieldPickup : Item
    {
        public ShieldPickup(Level level, Vector2 position)
            : base(level, position, "Sprites/shield")
        {
            PointValue = 150;
        }

        public override void OnCollected(Player collectedBy)
        {
            base.OnCollected(collectedBy);
            GameState.Shields += 25;
        }
    }
}
