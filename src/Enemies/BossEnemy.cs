/*
 * Base for boss enemies. Each hit is mirrored into the level's shared boss hit points, and on
 * death the level's exit is triggered before the usual death effects are built.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace BorderWars.Enemies
{
	class BossEnemy : Enemy
	{
		public BossEnemy(Level level, Vector2 position, string spriteSet, int hp, float damage, float speed)
			: base(level, position, spriteSet, hp, damage, speed)
		{ }

		public override void InflictDamage(int damage)
		{
			// Clamping to the current hp stops overkill from draining the shared meter. For
			// example, 50 damage against 20 hp subtracts 20, and negative damage subtracts 0.
			level.BossHP -= (int)MathHelper.Clamp(damage, 0, hp);

			base.InflictDamage(damage);
		}

		public override List<VisualEffectState> DeathEffects()
		{
			level.OnExitReached();

			return base.DeathEffects();
		}
	}
}
