/*
 * A collectible item worth 50 points. Collecting it runs the base Item handling and then adds one
 * to the shared GameState bomb count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;


namespace BorderWars.Items
{
    class BombPickup : Item
    {
        public BombPickup(Level level, Vector2 position)
            : base(level, position, "Sprites/bomb")
        {
            this.PointValue = 50;
        }

        public override void OnCollected(Player collectedBy)
        {
            base.OnCollected(collectedBy);
            GameState.Bombs += 1;
        }
    }
}
