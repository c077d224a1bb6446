/*
 * A store upgrade that adds one hyper boost charge.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace BorderWars.Upgrades
{
    public class BoostUpgrade : Upgrade
    {
        public BoostUpgrade()
            : base(3000, "Hyper Boost", "A short burst of speed and invulnerability.", "Sprites/Upgrades/upBoost", null, false)
        {

        }

        public override bool DoUpgrade()
        {
            int prevMissiles = GameState.Boosts;
            GameState.Boosts++;
            // The Boosts setter caps the count at 3. At 3 the increment is undone and the purchase
            // reports false; from 2 the count becomes 3 and it reports true.
            if (GameState.Boosts == prevMissiles)
                return false;
            return true;
        }
    }
}
