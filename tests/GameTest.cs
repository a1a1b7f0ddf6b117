using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using WizardSwipe.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WizardSwipe.Tests
{
	// Starts the first scene as the host does, with its own progress file.
	public abstract class GameTest : IDisposable
	{
		protected const int IntroFrames = 300;
		protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "wizardswipe-" + Guid.NewGuid().ToString("N") + ".prefs");

		protected void Start(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
		{
			Scene.Start(platform, PrefsFile);
		}

		// A new game up to the start screen.
		protected void StartToStartScreen(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
		{
			Start(platform);
			Scene.Frames(IntroFrames);
			Assert.Equal(Main.GameStates.StartScreen, Main.GameState);
		}

		// From the Levels tab: the level's window, then its start.
		protected static void StartLevel(int level)
		{
			Scene.Press(GuiSprite.ButtonActions.SelectLevelOnMap, level.ToString());
			Scene.Press(GuiSprite.ButtonActions.ChooseLevelYes);
		}

		protected static bool Shows(string text)
		{
			return Scene.Texts().Any(t => t.Contains(text));
		}

		public void Dispose()
		{
			Assert.Empty(PlayerLoop.Exceptions);
			File.Delete(PrefsFile);
		}
	}
}
