/*
 * One-time 1000-point upgrade that adds 1 to GameState.AttackDefense, with Defense2Upgrade next;
 * no pattern texture is loaded.
 */
namespace BorderWars.Upgrades
{
	public class Defense1Upgrade : Upgrade
	{
		public Defense1Upgrade()
			: base(1000, "Absorptive Plating", "Slightly increases your ship's defense.", "Sprites/Upgrades/upDefense0", typeof(Defense2Upgrade), true)
		{ }

		public override bool DoUpgrade()
		{
			GameState.AttackDefense++;
			return true;
		}
	}
}
