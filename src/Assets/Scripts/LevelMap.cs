/*
 * Builds the level map window and reads per-level objective progress. CreateLevelMap instantiates
 * the map, sets its scroll limit and scroll position from Save.UnlockedLevels, then adds six
 * reusable level cells. Save.LevelProgress keeps each level's three objectives as bits.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class LevelMap
	{
		private const int ReusableLevelsCount = 6; // GuiLevel numbers its cells by LevelShift 0..5 within the scrolled window
		private const float LevelInterval = 0.29f; // the level spacing GuiLevel places and numbers its cells with
		private const int ObjectivesCount = 3;

		public static void CreateLevelMap()
		{
			Main.GuiLevelMap = Object.Instantiate(Resources.Load("GUI/Level_Map/GUI_Level_Map")) as GameObject;
			RefreshScrollingMinMaxPositions();
			SetScrollingToLastLevel();
			Transform levels = Main.GuiLevelMap.transform.FindChild("Levels");
			for (int i = 0; i < ReusableLevelsCount; i++)
			{
				GameObject level = Object.Instantiate(Resources.Load("GUI/Level_Map/Level")) as GameObject;
				level.transform.parent = levels;
				level.GetComponent<GuiLevel>().LevelShift = i;
			}
		}

		public static bool IsLevel(int levelNumber)
		{
			// Every sixth number except 0 is not a level: 6 and 12 give false, 0, 5 and 7 give
			// true.
			return levelNumber % 6 != 0 || levelNumber == 0;
		}

		public static int WorldNumberByLevelNumber(int levelNumber)
		{
			// Numbers 0 to 5 are world 1, 6 to 11 world 2.
			return levelNumber / 6 + 1;
		}

		// objective 1 is the highest bit (4), objective 3 the lowest (1)
		private static int ObjectiveBit(int objectiveNumber)
		{
			return 1 << (ObjectivesCount - objectiveNumber);
		}

		public static bool ObjectiveComplete(int levelNumber, int objectiveNumber)
		{
			// A progress of 5 (binary 101) means objectives 1 and 3 are complete.
			return (Save.LevelProgress[levelNumber] & ObjectiveBit(objectiveNumber)) != 0;
		}

		public static int LevelProgressFromObjectivesProgress(int[] objectivesProgress)
		{
			int progress = 0;
			for (int i = 0; i < ObjectivesCount; i++)
			{
				if (objectivesProgress[i] > 0) // 1 - completed before, 2 - completed now
				{
					// Objectives progress {2, 0, 1} gives 4 | 1 = 5.
					progress |= ObjectiveBit(i + 1);
				}
			}
			return progress;
		}

		public static void RefreshScrollingMinMaxPositions()
		{
			if (Main.GuiLevelMap != null)
			{
				int lastShownLevel = Save.UnlockedLevels - 1 + Main.LevelMapShowAdditionalLockedLevels + Main.LevelMapShowAdditionalHiddenLevels;
				// With 10 levels unlocked, one locked and none hidden shown, the last shown is 10
				// and the limit (10 - 5) * 0.29 = 1.45; Max keeps it at 0 while six or fewer
				// levels are shown.
				float maxPosition = Mathf.Max(0, lastShownLevel - (ReusableLevelsCount - 1)) * LevelInterval;
				Main.GuiLevelMap.GetComponent<GuiScroll>().ScrollingMaxPosition = new Vector2(0, maxPosition);
			}
		}

		public static void SetScrollingToLastLevel()
		{
			if (Main.GuiLevelMap != null)
			{
				Main.GuiLevelMap.GetComponent<GuiScroll>().SetScrollPosition(0, (Save.UnlockedLevels - 1) * LevelInterval);
			}
		}
	}
}
