/*
 * Runs a staged spell tutorial that moves through the steps in TutorialSteps, storing its shared
 * state in static fields here and on Main. SetTutorialStep records the new step, shows a hint,
 * sets the objective target and spawns that step's monsters. ChangeObjectiveProgress adds to the
 * objective counter and calls ChangeTutorialObjective, which rewrites the objective text, removes
 * the hint at a threshold, swaps the normal and complete visuals and can start a pulse.
 * TutorialNewStepCheck advances the step once no monsters remain, and HighlightingObjective must
 * be called every frame to animate the pulse that HighlightObjective starts.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
	public class Tutorial: MonoBehaviour
	{
		/// <summary>
		/// Steps alternate Show and Practice for each spell and end at Practice. Show steps set
		/// SpawningMonsters to false and Practice steps set it to true, and TutorialNewStepCheck
		/// depends on that pattern to decide which transition to take.
		/// </summary>
		public enum TutorialSteps
		{
			FireballShow,
			FireballPractice,
			PyroblastShow,
			PyroblastPractice,
			FrostblastShow,
			FrostblastPractice,
			Practice
		}

		/// <summary>
		/// Number of pulses played when a step begins. HighlightObjective turns it into 5π radians
		/// of sine phase, one pulse per π.
		/// </summary>
		private const int HighlightTutorialTimesOnChangeStep = 5;

		private const float HighlightedObjectiveMinSize = 1f;
		/// <summary>
		/// At the peak of a pulse the objective panel is 5% wider and, on the next line, 15% taller
		/// than its base scale of 1.
		/// </summary>
		private const float HighlightedObjectiveMaxSizeX = 1f + 0.05f;
		private const float HighlightedObjectiveMaxSizeY = 1f + 0.15f;
		/// <summary>
		/// Radians of phase per second. Five pulses take 5π / 12 ≈ 1.31 s, and a single pulse takes
		/// π / 12 ≈ 0.26 s.
		/// </summary>
		private const float ObjectiveHighlightingSpeed = 12f;

		/// <summary>
		/// Targets for each step's objective counter. ChangeObjectiveProgress clamps the counter to
		/// whichever of these is active, so it never shows more than 12, 8 or 3.
		/// </summary>
		public const int ObjectiveKillWithFireballCount = 12;
		public const int ObjectiveCastPyroblastCount = 8;
		public const int ObjectiveCastFrostblastCount = 3;

		/// <summary>
		/// The hint is destroyed once progress reaches these values. For frostblast the value
		/// equals the objective target of 3, so the hint stays until the objective is complete.
		/// </summary>
		public const int HideHintKillWithFireballCount = 3;
		public const int HideHintCastPyroblastCount = 5;
		public const int HideHintCastFrostblastCount = 3;

		public const float FrostblastCooldown = 1.5f;

		public const float TutorialPracticeTime = 20f;
		public const float TutorialMinHealth = 1f;
		public const float TutorialExtremeRegenHealth = 15f;
		public const float TutorialExtremeRegeneration = 10f;

		private static readonly Color _colorObjectiveTextComplete = new Color(0f, 0.65f, 0f);
		private static readonly Color _colorObjectiveTextNormal = new Color(0.85f, 0.8f, 0.75f);

		/// <summary>
		/// Each spawned hint is renamed to this so that HideTutorialHint can find it by name under
		/// GuiGame, whatever the prefab was called.
		/// </summary>
		private const string TutorialHintTransformName = "Tutorial_Hint";

		/// <summary>
		/// True only during practice steps, until the objective reaches its target. While it is
		/// true, TutorialNewStepCheck will not move on from a practice step, even when the field is
		/// empty.
		/// </summary>
		public static bool SpawningMonsters = false;

		/// <summary>
		/// Pulse phase in radians. The next field holds the end phase, and an end phase of 0 means
		/// no pulse is running.
		/// </summary>
		private static float _highlightObjectiveCurrentAnimation = 0f;
		private static float _highlightObjectiveMaxAnimation = 0f;

		/// <summary>
		/// The step is stored before anything else because ChangeTutorialObjective reads
		/// Main.CurrentTutorialStep to choose the objective text.
		/// </summary>
		public static void SetTutorialStep(TutorialSteps step)
		{
			Main.CurrentTutorialStep = step;

			switch (step)
			{
			case TutorialSteps.FireballShow:
				// The step is reported to analytics only while exactly one level is unlocked.
				if (Save.UnlockedLevels == 1)
					GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.FireballShow);
				
				// The hint is parented under the game GUI and given the shared name, so a later
				// HideTutorialHint call can find it and remove it.
				var fireballHint = Instantiate(Resources.Load("GUI/Hints/Hint_Throw_Fireball")) as GameObject;
				fireballHint.transform.parent = Main.GuiGame.transform;
				fireballHint.name = TutorialHintTransformName;

				// The target and hide threshold are set, and progress is reset, before
				// ChangeTutorialObjective runs. This makes the text read 0 of 12, and since 0 is
				// below 3 the new hint survives that call.
				Main.CurrentTutorialObjectiveMaxProgress = ObjectiveKillWithFireballCount;
				Main.CurrentTutorialObjectiveHideHintProgress = HideHintKillWithFireballCount;
				Main.CurrentTutorialObjectiveProgress = 0;
				ChangeTutorialObjective(HighlightTutorialTimesOnChangeStep);
				// Only this first step turns the objective panel on. Later steps reuse it, and the
				// final Practice step turns it off.
				Main.GuiGame.transform.FindChild("Tutorial_Objective").gameObject.SetActive(true);

				SpawningMonsters = false;

				// Positions are fractions of the screen converted to world space. On a 1920×1080
				// screen this runner starts at screen point (422.4, 702).
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner,
					Camera.main.ScreenToWorldPoint(new Vector3(0.22f * Screen.width, Screen.height * 0.65f)),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(0.5f * Screen.width, Screen.height * 0.7f)),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner,
					Camera.main.ScreenToWorldPoint(new Vector3(0.8f * Screen.width, Screen.height * 0.63f)),
					false);

				break;
			case TutorialSteps.FireballPractice:
				if (Save.UnlockedLevels == 1)
					GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.FireballPractice);

				// Setting this to true holds TutorialNewStepCheck in this step until
				// ChangeObjectiveProgress reaches 12 and clears the flag.
				SpawningMonsters = true;

				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
					Camera.main.ScreenToWorldPoint(new Vector3(0.5f * Screen.width, Screen.height * 0.9f)),
					false);
				// A height factor of 1.0 is the top edge of the screen, so this runner appears at
				// the upper border.
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner_moving,
					Camera.main.ScreenToWorldPoint(new Vector3(0.9f * Screen.width, Screen.height * 1.0f)),
					false);
				
				break;
			case TutorialSteps.PyroblastShow:
				if (Save.UnlockedLevels == 1)
					GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.PyroblastShow);

				var pyroblastHint = Instantiate(Resources.Load("GUI/Hints/Hint_Cast_Pyroblast")) as GameObject;
				pyroblastHint.transform.parent = Main.GuiGame.transform;
				pyroblastHint.name = TutorialHintTransformName;

				SpawningMonsters = false;

				Main.CurrentTutorialObjectiveMaxProgress = ObjectiveCastPyroblastCount;
				Main.CurrentTutorialObjectiveHideHintProgress = HideHintCastPyroblastCount;
				Main.CurrentTutorialObjectiveProgress = 0;
				ChangeTutorialObjective(HighlightTutorialTimesOnChangeStep);

				// left
				float x = 0.425f;
				// x and y are world-unit offsets around each group centre, and each centre is
				// given as a screen fraction. Three groups of four are built: left (0.15, 0.6),
				// right (0.85, 0.6) and middle (0.5, 0.7). These locals are assigned again in
				// FrostblastShow, because all switch sections share one scope.
				float y = 0.3f;
				float groupScreenX = 0.15f;
				float groupScreenY =0.6f;

				// With x = 0.425, this runner sits 0.525 world units to the left of the left
				// group's centre.
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(-x - 0.1f, 0),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(x, 0.1f),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(0, -y),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(0, y + 0.05f),
					false);

				// right
				groupScreenX = 0.85f;
				groupScreenY =0.6f;

				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(-x, 0.05f),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(x, -0.1f),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(0.1f, -y),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(0.05f, y-0.05f),
					false);

				// middle
				groupScreenX = 0.5f;
				groupScreenY =0.7f;

				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(-x - 0.15f, 0),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(x, -0.1f),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(0, -y + 0.05f),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(-0.05f, y),
					false);

				break;
			case TutorialSteps.PyroblastPractice:
				if (Save.UnlockedLevels == 1)
					GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.PyroblastPractice);

				// Practice monsters for pyroblast are three moving warriors in one cluster around
				// screen point (0.7, 0.8).
				SpawningMonsters = true;

				var monsterOffsetX = 0.5f;
				var monsterOffsetY = 0.3f;

				var monsterScreenX = 0.7f;
				var monsterScreenY = 0.8f;

				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
					Camera.main.ScreenToWorldPoint(new Vector3(monsterScreenX * Screen.width, Screen.height * monsterScreenY)) + new Vector3(0, 0),
					false);
				// The offset works out to (-0.5 + 0.1, 0.3) = (-0.4, 0.3) world units. The next
				// warrior sits at (0.5, 0.4).
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
					Camera.main.ScreenToWorldPoint(new Vector3(monsterScreenX * Screen.width, Screen.height * monsterScreenY)) + new Vector3(-monsterOffsetX + 0.1f, monsterOffsetY),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
					Camera.main.ScreenToWorldPoint(new Vector3(monsterScreenX * Screen.width, Screen.height * monsterScreenY)) + new Vector3(monsterOffsetX, monsterOffsetY + 0.1f),
					false);
				
				break;
			case TutorialSteps.FrostblastShow:
				if (Save.UnlockedLevels == 1)
					GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.FrostblastShow);

				var frostblastHint = Instantiate(Resources.Load("GUI/Hints/Hint_Cast_Frostblast")) as GameObject;
				frostblastHint.transform.parent = Main.GuiGame.transform;
				frostblastHint.name = TutorialHintTransformName;

				// Clearing the flag during this show step means that, once the field is empty,
				// TutorialNewStepCheck moves on to FrostblastPractice.
				SpawningMonsters = false;

				UltimateSpells.FullyRefreshCooldowns();

				// The same order as the other show steps: the target and threshold are set first,
				// then progress is reset to 0 before the text is refreshed and the pulse starts.
				Main.CurrentTutorialObjectiveMaxProgress = ObjectiveCastFrostblastCount;
				Main.CurrentTutorialObjectiveHideHintProgress = HideHintCastFrostblastCount;
				Main.CurrentTutorialObjectiveProgress = 0;
				ChangeTutorialObjective(HighlightTutorialTimesOnChangeStep);

				// The highlight on the Frostblast button is turned on here and turned off when
				// FrostblastPractice begins.
				Main.GuiGame.transform.FindChild("Spell_Panel").FindChild("Frostblast").FindChild("Highlight").gameObject.SetActive(true);

				// left
				x = 0.425f;
				// This uses the same three group positions and offsets as PyroblastShow, but more
				// of the slots hold warriors instead of runners.
				y = 0.3f;
				groupScreenX = 0.15f;
				groupScreenY =0.6f;

				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(-x - 0.1f, 0),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(x, 0.1f),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(0, -y),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(0, y + 0.05f),
					false);

				// right
				groupScreenX = 0.85f;
				groupScreenY =0.6f;

				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(-x, 0.05f),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(x, -0.1f),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(0.1f, -y),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(0.05f, y-0.05f),
					false);

				// middle
				groupScreenX = 0.5f;
				groupScreenY =0.7f;

				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(-x - 0.15f, 0),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(x, -0.1f),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(0, -y + 0.05f),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior,
					Camera.main.ScreenToWorldPoint(new Vector3(groupScreenX * Screen.width, Screen.height * groupScreenY)) + new Vector3(-0.05f, y),
					false);

				break;
			case TutorialSteps.FrostblastPractice:
				if (Save.UnlockedLevels == 1)
					GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.FrostblastPractice);

				SpawningMonsters = true;

				// This turns off the button highlight that FrostblastShow turned on.
				Main.GuiGame.transform.FindChild("Spell_Panel").FindChild("Frostblast").FindChild("Highlight").gameObject.SetActive(false);

				// This mirrors the PyroblastPractice cluster, centred at screen x 0.3 instead of
				// 0.7.
				var monsterOffsetFrostX = 0.5f;
				var monsterOffsetFrostY = 0.3f;

				var monsterScreenFrostX = 0.3f;
				var monsterScreenFrostY = 0.8f;

				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
					Camera.main.ScreenToWorldPoint(new Vector3(monsterScreenFrostX * Screen.width, Screen.height * monsterScreenFrostY)) + new Vector3(0, 0),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
					Camera.main.ScreenToWorldPoint(new Vector3(monsterScreenFrostX * Screen.width, Screen.height * monsterScreenFrostY)) + new Vector3(-monsterOffsetFrostX + 0.1f, monsterOffsetFrostY),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
					Camera.main.ScreenToWorldPoint(new Vector3(monsterScreenFrostX * Screen.width, Screen.height * monsterScreenFrostY)) + new Vector3(monsterOffsetFrostX, monsterOffsetFrostY + 0.1f),
					false);

				// Besides the three tutorial warriors, a group of regular Skeleton_warrior
				// monsters is formed from this three-entry layout. The final Practice step uses an
				// inverted, wider layout with the same spacing arguments.
				MonstersGroups.FormMonsterGroup(
					Monster.TypeOfMonster.Skeleton_warrior,
					new Vector2[]
					{
						new Vector2(0f, 1f),
						new Vector2(-0.5f, 0f),
						new Vector2(0.5f, 0f)
					},
					distance: 0.1f,
					addX: 0.075f,
					addY: 0.035f
				);

				break;
			case TutorialSteps.Practice:
				if (Save.UnlockedLevels == 1)
					GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.Practice);

				// Practice has no objective, so the flag stays false and the objective panel is
				// hidden. TutorialNewStepCheck has no branch that leaves this step.
				SpawningMonsters = false;

				Main.GuiGame.transform.FindChild("Tutorial_Objective").gameObject.SetActive(false);

				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
					Camera.main.ScreenToWorldPoint(new Vector3(0.25f * Screen.width, Screen.height * 0.85f)),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_runner_moving,
					Camera.main.ScreenToWorldPoint(new Vector3(0.45f * Screen.width, Screen.height * 0.95f)),
					false);
				LevelGeneration.CreateMonster(
					Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving,
					Camera.main.ScreenToWorldPoint(new Vector3(0.8f * Screen.width, Screen.height * 0.9f)),
					false);

				MonstersGroups.FormMonsterGroup(
					Monster.TypeOfMonster.Skeleton_warrior,
					new Vector2[]
					{
						new Vector2(0f, 0f),
						new Vector2(-0.75f, 1f),
						new Vector2(0.75f, 1f)
					},
					distance: 0.1f,
					addX: 0.075f,
					addY: 0.035f
				);

				// After the last monsters are spawned, the level is flagged as over and its wave
				// time is set to 0.
				LevelGeneration.LevelOver = true;
				LevelGeneration.LevelWaveTime = 0f;

				break;
			}
		}

		/// <summary>
		/// This rebuilds the objective panel from the current step and the progress values on Main.
		/// A call with highlightObjectiveTimes of 0 refreshes the panel without starting a pulse.
		/// </summary>
		public static void ChangeTutorialObjective(int highlightObjectiveTimes)
		{
			var tutorialObjective = string.Empty;
			if (Main.CurrentTutorialStep == TutorialSteps.FireballShow || Main.CurrentTutorialStep == TutorialSteps.FireballPractice)
				tutorialObjective = "#tutorial_objective_kill_with_fireball";
			else if (Main.CurrentTutorialStep == TutorialSteps.PyroblastShow || Main.CurrentTutorialStep == TutorialSteps.PyroblastPractice)
				tutorialObjective = "#tutorial_objective_cast_pyroblast";
			else if (Main.CurrentTutorialStep == TutorialSteps.FrostblastShow || Main.CurrentTutorialStep == TutorialSteps.FrostblastPractice)
				tutorialObjective = "#tutorial_objective_cast_frostblast";

			// In the localized text, [0] is replaced by the progress and [1] by the target. With
			// progress 4 and target 12 the placeholders become "4" and "12".
			Main.GuiGame.transform.FindChild("Tutorial_Objective").FindChild("Text").GetComponent<TextMesh>().text =
				Localization.GetLocalizedText(tutorialObjective)
					.Replace("[0]", Main.CurrentTutorialObjectiveProgress.ToString())
					.Replace("[1]", Main.CurrentTutorialObjectiveMaxProgress.ToString());

			// This check runs on every refresh. The fireball hint disappears on the third kill,
			// and repeat calls do nothing because HideTutorialHint first checks that the hint
			// still exists.
			if (Main.CurrentTutorialObjectiveProgress >= Main.CurrentTutorialObjectiveHideHintProgress)
				HideTutorialHint();

			// The text colour and the Complete and Normal children are switched together, so
			// exactly one of those two children is active after each call.
			if (Main.CurrentTutorialObjectiveProgress >= Main.CurrentTutorialObjectiveMaxProgress)
			{
				Main.GuiGame.transform.FindChild("Tutorial_Objective").FindChild("Text").GetComponent<TextMesh>().color = _colorObjectiveTextComplete;
				Main.GuiGame.transform.FindChild("Tutorial_Objective").FindChild("Complete").gameObject.SetActive(true);
				Main.GuiGame.transform.FindChild("Tutorial_Objective").FindChild("Normal").gameObject.SetActive(false);
			}
			else
			{
				Main.GuiGame.transform.FindChild("Tutorial_Objective").FindChild("Text").GetComponent<TextMesh>().color = _colorObjectiveTextNormal;
				Main.GuiGame.transform.FindChild("Tutorial_Objective").FindChild("Normal").gameObject.SetActive(true);
				Main.GuiGame.transform.FindChild("Tutorial_Objective").FindChild("Complete").gameObject.SetActive(false);
			}

			// A value of 0 leaves any running pulse alone. A value above 0 restarts the pulse from
			// phase 0.
			if (highlightObjectiveTimes > 0)
				HighlightObjective(highlightObjectiveTimes);
		}

		/// <summary>
		/// Only the first child with the hint name is destroyed. A missing hint is ignored.
		/// </summary>
		private static void HideTutorialHint()
		{
			if (Main.GuiGame.transform.FindChild(TutorialHintTransformName) != null)
				Destroy(Main.GuiGame.transform.FindChild(TutorialHintTransformName).gameObject);
		}

		/// <summary>
		/// Progress is clamped to the target. Reaching the target clears SpawningMonsters, which
		/// allows TutorialNewStepCheck to leave a practice step once the field is empty. For
		/// example, with a target of 8 and progress 7, adding 1 gives 8, stops spawning, pulses
		/// once and turns the text green. Adding 1 again gives 9, which is clamped back to 8, and
		/// because the objective was already complete it does not pulse.
		/// </summary>
		public static void ChangeObjectiveProgress(int changeProgress)
		{
			var previousStepComplete = false;
			// Completion is recorded before adding, so that extra progress on an objective that is
			// already complete does not pulse again.
			if (Main.CurrentTutorialObjectiveProgress >= Main.CurrentTutorialObjectiveMaxProgress)
				previousStepComplete = true;

			Main.CurrentTutorialObjectiveProgress += changeProgress;

			if (Main.CurrentTutorialObjectiveProgress >= Main.CurrentTutorialObjectiveMaxProgress)
			{
				Main.CurrentTutorialObjectiveProgress = Main.CurrentTutorialObjectiveMaxProgress;

				SpawningMonsters = false;
			}

			// Only positive changes on an incomplete objective pulse once. A negative change is
			// not clamped at 0 here and only refreshes the panel.
			if (changeProgress > 0 && !previousStepComplete)
				ChangeTutorialObjective(1);
			else
				ChangeTutorialObjective(highlightObjectiveTimes: 0);
		}

		/// <summary>
		/// The step advances only when Main.Monsters is empty. A show step always moves to its
		/// practice step. A practice step moves to the next show step only after SpawningMonsters
		/// has been cleared, and Practice never advances.
		/// </summary>
		public static void TutorialNewStepCheck()
		{
			if (Main.Monsters.Count == 0)
			{
				if (Main.CurrentTutorialStep == TutorialSteps.FireballShow)
					SetTutorialStep(TutorialSteps.FireballPractice);
				else if (Main.CurrentTutorialStep == TutorialSteps.PyroblastShow)
					SetTutorialStep(TutorialSteps.PyroblastPractice);
				else if (Main.CurrentTutorialStep == TutorialSteps.FrostblastShow)
					SetTutorialStep(TutorialSteps.FrostblastPractice);

				// Moving from a show step to its practice step sets SpawningMonsters to true, so
				// this block cannot chain a second transition in the same call.
				if (SpawningMonsters == false)
				{
					if (Main.CurrentTutorialStep == TutorialSteps.FireballPractice)
						SetTutorialStep(TutorialSteps.PyroblastShow);
					else if (Main.CurrentTutorialStep == TutorialSteps.PyroblastPractice)
						SetTutorialStep(TutorialSteps.FrostblastShow);
					else if (Main.CurrentTutorialStep == TutorialSteps.FrostblastPractice)
						SetTutorialStep(TutorialSteps.Practice);
				}
			}
		}

		/// <summary>
		/// This must run every frame. The phase advances by 12 rad/s, and the scale becomes 1 +
		/// 0.05·|sin| on x and 1 + 0.15·|sin| on y, so each π of phase is one swell and return.
		/// When the end phase is reached, the phase is reset to 0 before the scale is computed.
		/// sin(0) is 0, so the panel lands exactly at scale (1, 1, 1).
		/// </summary>
		public static void HighlightingObjective()
		{
			if (_highlightObjectiveMaxAnimation > 0f)
			{
				_highlightObjectiveCurrentAnimation += ObjectiveHighlightingSpeed * Time.deltaTime;

				if (_highlightObjectiveCurrentAnimation >= _highlightObjectiveMaxAnimation)
				{
					_highlightObjectiveMaxAnimation = 0f;
					_highlightObjectiveCurrentAnimation = 0f;
				}

				var sizeX = HighlightedObjectiveMinSize + (HighlightedObjectiveMaxSizeX - HighlightedObjectiveMinSize) * Mathf.Abs(Mathf.Sin(_highlightObjectiveCurrentAnimation));
				var sizeY = HighlightedObjectiveMinSize + (HighlightedObjectiveMaxSizeY - HighlightedObjectiveMinSize) * Mathf.Abs(Mathf.Sin(_highlightObjectiveCurrentAnimation));

				Main.GuiGame.transform.FindChild("Tutorial_Objective").localScale = new Vector3(sizeX, sizeY, HighlightedObjectiveMinSize);
			}
		}

		/// <summary>
		/// This restarts the pulse from phase 0 and sets its end to π times the count. For example,
		/// 5 gives 5π ≈ 15.71 rad. Calling it during a pulse discards the rest of that pulse.
		/// </summary>
		public static void HighlightObjective(int times)
		{
			_highlightObjectiveCurrentAnimation = 0f;
			_highlightObjectiveMaxAnimation = Mathf.PI * times;
		}
	}
}
