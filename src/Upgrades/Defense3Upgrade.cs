/*
 * Defines an upgrade that adds 3 to the shared AttackDefense value and always reports success.
 */
namespace BorderWars.Upgrades
{
    public class Defense3Upgrade : Upgrade
    {
        public Defense3Upgrade()
            : base(9000, "Ablative Shielding", "Greatly Increases your ship's defense.", "Sprites/Upgrades/upDefense2", null, true)
        {

        }

        public override bool DoUpgrade()
        {
            GameState.AttackDefense += 3;
            return true;
        }
    }
}
