/*
 * Names the kinds of spell a monster can cast; None is the first value, 0, and so the default.
 */
namespace Assets.Scripts
{
	public class MonsterSpell
	{
		public enum SpellType
		{
			None,
			TeleportPurple,
			SummonSkullRed,
			SummonSkullEliteRed,
			SummonSkeletonWarrior,
			SummonSkeletonWarriorOnFieldBySkull,
			SummonOozeSlime,
			ThrowAxe,
			ThrowAxeBurst,
			BattlecryCallHeavySkeleton,
			ThrowPoweredAxe,
			BurstSummonSkullRed,
			SummonSkeletonWarriorOnFieldByMage
		}
	}
}
