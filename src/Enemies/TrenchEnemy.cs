/*
 * Defines an undrawn enemy pinned to the visible edge at Y 400. It updates even off screen and,
 * every 0.1 seconds, sprays three TrenchGun shots while the player's Y is below that line.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace BorderWars.Enemies
{
	class TrenchEnemy : Enemy
	{
		float attackDelay = 0;
		int threshold = 400;
		public TrenchEnemy(Level level, Vector2 position) :
			base(level, position, "BombDropper", int.MaxValue, 30, 512)
		{
			points = 65;
			updateOffScreen = true;
		}
		protected override void DoAttack()
		{
            for (int k = 0; k < 3; k++)
                level.EnemyFire(ProjectileStates.TrenchGun, new Vector2(position.X - GameState.Random.Next(-50, 51), threshold - GameState.Random.Next(0,400)));
		}
		public override void Update(GameTime gameTime)
		{
			float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
			position.X = level.VisibleEdge;
			position.Y = threshold;

			attackDelay += dt;
			if (attackDelay >= 0.1f)
			{
				// Keeping the remainder holds the 0.1 s rhythm, but at most one burst fires per
				// update, even after a long frame.
				attackDelay -= 0.1f;
				if (level.Player.Position.Y < threshold)
				{
					DoAttack();
				}
			}

			base.Update(gameTime);
		}

		public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
		}
	}
}
