/*
 * A first launch opens in the intro cinematic with one unlocked level and a first-launch analytics
 * event; after the intro the start screen shows three monsters that keep walking.
 */
using Assets.Scripts;
using UnityEngine;
using WizardSwipe.Host;
using Xunit;

namespace WizardSwipe.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void FirstLaunchPlaysTheIntroThenTheStartScreenWithThreeSkeletonsWalking()
		{
			Start();
			Assert.Equal(Main.GameStates.StartCinematic, Main.GameState);
			Assert.Equal(1, Save.UnlockedLevels);
			Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Key == "FirstGameLaunch");

			Scene.Frames(IntroFrames);
			Assert.Equal(Main.GameStates.StartScreen, Main.GameState);
			Assert.Equal(3, Main.Monsters.Count);
			Vector3 before = Main.Monsters[0].transform.position;
			Scene.Frames(60);
			Assert.NotEqual(before, Main.Monsters[0].transform.position);
		}
	}
}
