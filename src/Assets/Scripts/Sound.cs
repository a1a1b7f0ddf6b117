/*
 * Plays one-shot sounds through the shared Main.SoundSource at volume 1 or a given volume. A clip
 * is either passed in directly or loaded from Resources under Sounds/ by its SoundType member
 * name. ResetSound does nothing.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class Sound : MonoBehaviour
	{
		private const string SoundsFolderPrefix = "Sounds/";

		public enum SoundType
		{
			None,
			Button_press_stone,
			Button_select_stone,
			Wall_damaged_armor,
			Wall_damaged_health,
			Spell_thunderstorm_cast_start,
			Niceplay_clash,
			Swing_1,
			Swing_2,
			Start_game_skeleton_voice,
		};

		public static void ResetSound()
		{
		}

		public static void PlaySound(AudioClip clip)
		{
			PlaySoundFunc(clip, 1f);
		}

		public static void PlaySound(AudioClip clip, float volume)
		{
			PlaySoundFunc(clip, volume);
		}

		public static void PlaySound(SoundType typeOfSound)
		{
			// The path is built from the enum member name, such as Sounds/Swing_1, so a renamed
			// member looks up a different asset.
			var clip = Resources.Load(SoundsFolderPrefix + typeOfSound) as AudioClip;
			PlaySoundFunc(clip, 1f);
		}

		public static void PlaySound(SoundType typeOfSound, float volume)
		{
			var clip = Resources.Load(SoundsFolderPrefix + typeOfSound) as AudioClip;
			PlaySoundFunc(clip, volume);
		}

		private static void PlaySoundFunc(AudioClip clip, float volume)
		{
			Main.SoundSource.PlayOneShot(clip, volume);
		}
	}
}
