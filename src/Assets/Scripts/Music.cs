/*
 * Loops music on two child AudioSources named "0" and "1": each new track stops the current source
 * and plays on the other. Awake registers the object as Main.MusicObject. Asking again for the
 * track already playing does nothing unless restart is set.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class Music : MonoBehaviour
	{
		private const string MusicFolderPrefix = "Music/";
		private const float MusicVolumeKoef = 0.5f;

		public enum MusicType
		{
			Battle_start,
			Main_menu
		}

		private bool _musicStarted;
		private MusicType _currentMusic;
		private int _currentSource;

		void Awake()
		{
			Main.MusicObject = gameObject;
		}

		public void PlayMusic(MusicType musicType, bool restart = false)
		{
			if (_musicStarted && _currentMusic == musicType && !restart)
			{
				return;
			}
			_musicStarted = true;
			_currentMusic = musicType;

			// the new music takes the other source, the old one stops
			transform.FindChild(_currentSource.ToString()).GetComponent<AudioSource>().Stop();
			_currentSource = 1 - _currentSource;
			AudioSource source = transform.FindChild(_currentSource.ToString()).GetComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>(MusicFolderPrefix + musicType);
			source.loop = true;
			// The volume is half of Save.MusicVolume, fixed when the track starts.
			source.volume = MusicVolumeKoef * Save.MusicVolume;
			source.Play();
		}
	}
}
