/*
 * Makes a TextMesh blink by toggling its renderer every 0.55 seconds of game time. Subtracting the
 * period instead of resetting keeps the leftover time.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class TextBlinking : MonoBehaviour
	{
		private const float MaxAnimation = 0.55f;

		private float _animation;
		private TextMesh _text;

		private void Awake()
		{
			_text = gameObject.GetComponent<TextMesh>();
		}

		private void Start()
		{
			_animation = 0;
		}

		private void Update()
		{
			_animation += Time.deltaTime;
			if (_animation >= MaxAnimation)
			{
				_animation -= MaxAnimation;
				_text.GetComponent<Renderer>().enabled = !_text.GetComponent<Renderer>().enabled;
			}
		}
	}
}
