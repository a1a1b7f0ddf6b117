/*
 * Builds tier and class tables indexed by TypeOfMonster value, read from each monster's prefab;
 * None keeps tier -1 and the Common class. Must run before LevelGeneration or MonsterByTier reads
 * the tables.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class MonsterClassification
	{
		public enum MonsterClass
		{
			Common
		}

		public static int[] MonstersTiers;
		public static MonsterClass[][] MonstersClasses;

		public static void GenerateClassesAndTiersLists()
		{
			int count = Main.CountEnum<Monster.TypeOfMonster>();
			MonstersTiers = new int[count];
			MonstersClasses = new MonsterClass[count][];
			for (int i = 0; i < count; i++)
			{
				MonstersTiers[i] = -1;
				MonstersClasses[i] = new MonsterClass[] { MonsterClass.Common };
				if ((Monster.TypeOfMonster)i != Monster.TypeOfMonster.None)
				{
					Monster monster = (Resources.Load("Monsters/" + (Monster.TypeOfMonster)i) as GameObject).GetComponent<Monster>();
					MonstersTiers[i] = monster.Tier;
					MonstersClasses[i] = monster.Class;
				}
			}
		}

		/// <summary>
		/// Returns the first type in enum order with exactly that tier, or None if no type has it.
		/// </summary>
		public static Monster.TypeOfMonster MonsterByTier(int tier)
		{
			for (int i = 0; i < MonstersTiers.Length; i++)
			{
				if (MonstersTiers[i] == tier)
				{
					return (Monster.TypeOfMonster)i;
				}
			}
			return Monster.TypeOfMonster.None;
		}
	}
}
