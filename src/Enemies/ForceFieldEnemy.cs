/*
 * An enemy that deals 35 damage on contact and is worth 35 points. It keeps updating when off
 * screen. Each frame it forces its run animation to four frames before the base enemy logic runs.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace BorderWars.Enemies
{
    class ForceFieldEnemy : Enemy
    {
        public ForceFieldEnemy(Level level, Vector2 position):base(level, position, "ForceFieldEnemy", 40, 0.0f, 0.0f)
        {
            collisionDamage = 35;
            points = 35;
            
            // The attack box is a 32 by 32 square placed 784 pixels below the sprite's local
            // origin.
            attackLocalBounds = new Rectangle(0, 784, 32, 32);
            updateOffScreen = true;
        }
        public override void Update(GameTime gameTime)
        {
            // Set on every frame, before base.Update advances the animation.
            runAnimation.FrameCount = 4;

            base.Update(gameTime);
        }
        
    }
}
