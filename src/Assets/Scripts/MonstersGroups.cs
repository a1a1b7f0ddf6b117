/*
 * Queues one monster type in a group around a random spot above the screen: each offset is scaled
 * by the cell size plus distance, then shifted at random by up to addX and addY.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class MonstersGroups
	{
		private const float GroupCellSize = 1f; // one offset unit: about a monster's width

		public static void FormMonsterGroup(Monster.TypeOfMonster monsterType, Vector2[] offsets, float distance, float addX, float addY)
		{
			Vector2 groupPosition = LevelGeneration.PositionAboveScreen(0f);
			for (int i = 0; i < offsets.Length; i++)
			{
				Vector2 position = groupPosition + offsets[i] * (GroupCellSize + distance) + new Vector2(Random.Range(-addX, addX), Random.Range(-addY, addY));
				LevelGeneration.CreateMonster(monsterType, position, true);
			}
		}
	}
}
