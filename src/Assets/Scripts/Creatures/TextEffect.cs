/*
 * Floating text labels kept in a fixed pool. CreateTextEffectsPool fills Main.TextEffectsPool with
 * inactive copies of the Effects/Text_Effect prefab. AddTextEffect takes the pool's first child,
 * moves it under Main.TextEffectsParent, sets its speed, life, colour and shadow, activates it and
 * lists it in Main.TextEffects. Each Update then moves the label and fades the text and its shadow
 * together, until RemoveTextEffect returns it to the pool inactive.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class TextEffect : MonoBehaviour
	{
		public enum TypeOfEffect
		{
			GoldAdded,
			WallDamagedHealth,
			WallDamagedArmor,
			ObjectiveMonsters,
			ObjectiveComplete,
			ObjectiveFailed,
			DebugHelp
		}

		/// <summary>
		/// Pool size, read only by CreateTextEffectsPool: changing it later neither grows nor
		/// shrinks a pool already made.
		/// </summary>
		public static int MaxTextEffectsCount = 50;

		private const float DefaultZFront = -120f;
		private const float DefaultZBack = -115f;

		private static readonly Color ColorGoldAdded = new Color(1f, 0.85f, 0.2f, 1f);
		private static readonly Color ColorWallDamagedHealth = new Color(0.85f, 0f, 0f, 1f);
		private static readonly Color ColorWallDamagedArmor = new Color(0.6f, 0.6f, 0.6f, 1f);
		private static readonly Color ColorObjectiveComplete = new Color(0f, 0.85f, 0f, 1f);
		private static readonly Color ColorObjectiveFailed = new Color(0.85f, 0f, 0f, 1f);
		private static readonly Color ColorShadow = new Color(0f, 0f, 0f, 1f);

		private Vector2 _velocity;
		private float _maxLife;
		private float _life;
		private Color _color;
		private TextMesh _text;
		private TextMesh _shadow;

		void Update()
		{
			_life -= Time.deltaTime;
			// A label is recycled in the first frame its life reaches zero, before it is moved or
			// drawn again.
			if (_life <= 0f)
			{
				RemoveTextEffect();
				return;
			}
			transform.position += new Vector3(_velocity.x, _velocity.y, 0f) * Time.deltaTime;
			// Opacity falls linearly from 1 to 0 over maxLife, and a life argument below 1 starts
			// it part-faded: ObjectiveMonsters with life 0.5 begins at _life 0.75 of 1.5, alpha
			// 0.5.
			float alpha = _life / _maxLife;
			_text.color = new Color(_color.r, _color.g, _color.b, _color.a * alpha);
			_shadow.color = new Color(ColorShadow.r, ColorShadow.g, ColorShadow.b, ColorShadow.a * alpha);
		}

		public static void CreateTextEffectsPool()
		{
			for (int i = 0; i < MaxTextEffectsCount; ++i)
			{
				GameObject effect = Instantiate(Resources.Load("Effects/Text_Effect")) as GameObject;
				effect.transform.parent = Main.TextEffectsPool.transform;
				effect.SetActive(false);
			}
		}

		public void RemoveTextEffect()
		{
			Main.TextEffects.Remove(gameObject);
			gameObject.transform.parent = Main.TextEffectsPool.transform;
			gameObject.SetActive(false);
		}

		public static void AddTextEffect(Vector3 position, TypeOfEffect effectType, string text)
		{
			AddTextEffect(position, effectType, text, Vector2.zero, DefaultZFront, DefaultZBack);
		}

		public static void AddTextEffect(Vector3 position, TypeOfEffect effectType, string text, Vector2 customMoveSpeed, float zFront, float zBack, float life = 1f)
		{
			// With the pool empty (not yet filled, or every label in use) the text is dropped and
			// nothing is shown.
			if (Main.TextEffectsPool.transform.childCount == 0)
			{
				return;
			}

			float riseSpeed;
			float maxLife;
			Color color;
			switch (effectType)
			{
				case TypeOfEffect.GoldAdded:
					riseSpeed = 1f;
					maxLife = 1f;
					color = ColorGoldAdded;
					break;
				case TypeOfEffect.WallDamagedHealth:
					riseSpeed = 1f;
					maxLife = 1f;
					color = ColorWallDamagedHealth;
					break;
				case TypeOfEffect.WallDamagedArmor:
					riseSpeed = 1f;
					maxLife = 1f;
					color = ColorWallDamagedArmor;
					break;
				case TypeOfEffect.ObjectiveMonsters:
					riseSpeed = 0.5f;
					maxLife = 1.5f;
					color = Main.ColorHintText;
					break;
				case TypeOfEffect.ObjectiveComplete:
					riseSpeed = 0.25f;
					maxLife = 3f;
					color = ColorObjectiveComplete;
					break;
				case TypeOfEffect.ObjectiveFailed:
					riseSpeed = 0.25f;
					maxLife = 3f;
					color = ColorObjectiveFailed;
					break;
				default: // DebugHelp
					riseSpeed = 0f;
					maxLife = 10f;
					color = Color.white;
					break;
			}

			// Reparenting takes this child out of the pool, so the next call gets the following
			// one.
			GameObject effect = Main.TextEffectsPool.transform.GetChild(0).gameObject;
			effect.transform.parent = Main.TextEffectsParent.transform;
			effect.transform.position = new Vector3(position.x, position.y, zFront);

			TextEffect effectScript = effect.GetComponent<TextEffect>();
			// Rise is added to the caller's speed: GoldAdded with customMoveSpeed (0.5, 0) drifts
			// at (0.5, 1) units per second.
			effectScript._velocity = new Vector2(0f, riseSpeed) + customMoveSpeed;
			effectScript._maxLife = maxLife;
			effectScript._life = maxLife * life;
			effectScript._color = color;
			effectScript._text = effect.GetComponent<TextMesh>();
			effectScript._text.text = text;
			effectScript._text.color = color;
			effectScript._shadow = effect.transform.FindChild("Shadow").GetComponent<TextMesh>();
			effectScript._shadow.text = text;
			effectScript._shadow.color = ColorShadow;
			// The shadow child sits zBack - zFront along z from the text (5 with the defaults) and
			// moves with it.
			effectScript._shadow.transform.localPosition = new Vector3(0f, 0f, zBack - zFront);

			// активируем только после задания всех параметров
			effect.SetActive(true);
			Main.TextEffects.Add(effect);
		}
	}
}
