// Stand-in for Unity's AudioSource, Renderer and TextMesh: a source keeps its volume and what it was asked to play
// (there is no sound device); a text mesh keeps its text and colour; a renderer, whether it is shown.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public AudioClip clip;
		public bool loop;
		public readonly List<AudioClip> PlayedOneShots = new List<AudioClip>();

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
		{
			if (oneShot != null)
			{
				PlayedOneShots.Add(oneShot);
			}
		}
	}

	// Shows or hides what its object draws.
	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
