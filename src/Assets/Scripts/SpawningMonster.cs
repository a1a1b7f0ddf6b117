/*
 * Holds one pending spawn: a monster type, a 2D position and a group-movement flag, all set by the
 * constructor.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class SpawningMonster
	{
		public Monster.TypeOfMonster MonsterType;
		public Vector2 Position;
		public bool MoveInGroup;

		public SpawningMonster(Monster.TypeOfMonster monsterType, Vector2 position, bool moveInGroup)
		{
			MonsterType = monsterType;
			Position = position;
			MoveInGroup = moveInGroup;
		}
	}
}
