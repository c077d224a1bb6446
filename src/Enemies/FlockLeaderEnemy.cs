/*
 * A stronger FlockEasyEnemy that only acts while on screen. There it rides along with the player's
 * horizontal velocity until it reaches the point halfway between the player and the level's
 * visible edge. It also steps vertically toward the player's row until it is level with the
 * player, and it fires every four seconds.
 */
#region Using Statements
using System;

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
    class FlockLeaderEnemy : FlockEasyEnemy
    {
        float attackDelay = 4.0f;
        public FlockLeaderEnemy(Level level, Vector2 position):base(level, position)
        {
            points = 65;
            // Raises e to 256, the vertical chase speed in pixels per second used in Update.
            e = 256.0f;
        }
        public override void Update(GameTime gameTime)
        {
            countDownCollisionTimer(gameTime);

            // Get player state
            if (IsOnScreen())
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Threshold is the midpoint between player and visible edge: player at X 100 with
                // edge 500 gives 300, so the leader keeps pace only while left of 300.
                if (position.X < level.Player.Position.X + (level.VisibleEdge - level.Player.Position.X) / 2)
                {
                    position.X += level.Player.Velocity.X * elapsed;
                }
                if (!levelWithPlayer())
                {
                    // Math.Sign yields -1, 0 or 1, so the vertical speed is a flat e per second
                    // whatever the distance.
                    position.Y += (float)Math.Sign(level.Player.Position.Y - position.Y) * e * elapsed;
                }

                // Decrement and test happen in one expression; the timer only runs while on screen
                // and restarts at 4 seconds after each shot.
                if ((attackDelay -= elapsed) <= 0)
                {
                    attackDelay = 4.0f;
                    DoAttack();
                }

            }

        }

    }
}
