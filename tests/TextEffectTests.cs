/*
 * Floating texts are taken from a pool under TextEffectsPool, listed in Main.TextEffects while
 * shown, and handed back when their life ends: 70 frames after the first one starts it is gone and
 * the pool is full again.
 */
using Assets.Scripts;
using UnityEngine;
using WizardSwipe.Host;
using Xunit;

namespace WizardSwipe.Tests
{
	public class TextEffectTests : GameTest
	{
		[Fact]
		public void AFloatingTextComesFromThePoolRisesAndGoesBackWhenItsLifeEnds()
		{
			StartToStartScreen();
			int pooled = Main.TextEffectsPool.transform.childCount;

			TextEffect.AddTextEffect(Vector3.zero, TextEffect.TypeOfEffect.GoldAdded, "+7");
			GameObject text = Main.TextEffects[0];
			Scene.Frames(30);
			Assert.True(Shows("+7") && text.transform.position.y > 0);
			Assert.Equal(pooled - 1, Main.TextEffectsPool.transform.childCount);

			Scene.Frames(40);
			Assert.False(Shows("+7"));
			Assert.Empty(Main.TextEffects);
			Assert.Equal(pooled, Main.TextEffectsPool.transform.childCount);

			// Taking every pooled text again reuses the first text's object; one request beyond
			// the pool's size adds nothing, so the count stays at pooled.
			for (int i = 0; i < pooled; i++)
			{
				TextEffect.AddTextEffect(Vector3.zero, TextEffect.TypeOfEffect.ObjectiveComplete, "Done");
			}
			Assert.Contains(text, Main.TextEffects);
			TextEffect.AddTextEffect(Vector3.zero, TextEffect.TypeOfEffect.ObjectiveComplete, "One too many");
			Assert.Equal(pooled, Main.TextEffects.Count);
		}
	}
}
