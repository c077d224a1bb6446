/*
 * A pickup worth 25 points that runs the base collection handling and then adds 25 to the shared
 * PlayerHP in GameState.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace BorderWars.Items
{
    class HealthPickup : Item
    {

        public HealthPickup(Level level, Vector2 position)
            : base(level, position, "Sprites/health")
        {
            PointValue = 25;
        }

        public override void OnCollected(Player collectedBy)
        {
            base.OnCollected(collectedBy);

            // No cap is applied here; any limit depends on the PlayerHP property itself.
            GameState.PlayerHP += 25;
        }
    }
}
