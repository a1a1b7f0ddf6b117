// The first scene, as Unity would load it: the main camera, Main (with its AudioSource), Music (with the
// AudioSource children "0" and "1") and IapPurchaser; then frames, taps, swipes, keys and button presses
// given as a player gives them. The host and the tests both start the game through this class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using Assets.Scripts;
using UnityEngine;

namespace WizardSwipe.Host
{
	public static class Scene
	{
		public const float FrameTime = 1f / 60f;
		private const int SwipeFrames = 8;

		// A fresh first scene: the game's static state as at program start, the engine stand-in emptied.
		public static void Start(RuntimePlatform platform, string playerPrefsFile)
		{
			PlayerLoop.Reset();
			Application.platform = platform;
			PlayerPrefs.FilePath = playerPrefsFile;
			foreach (Type type in typeof(Main).Assembly.GetTypes())
			{
				ResetStatics(type);
			}

			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -10);

			GameObject main = new GameObject("Main");
			main.AddComponent<AudioSource>();
			main.AddComponent<Main>();

			GameObject music = new GameObject("Music");
			for (int i = 0; i < 2; i++)
			{
				new GameObject(i.ToString(), typeof(AudioSource)).transform.SetParent(music.transform, false);
			}
			music.AddComponent<Music>();

			new GameObject("IapPurchaser", typeof(IapPurchaser));
		}

		private static void ResetStatics(Type type)
		{
			if (type.IsGenericTypeDefinition)
			{
				return;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
			}
			if (type.TypeInitializer != null)
			{
				// A type initializer runs once per process; called again here, it sets the initial values anew.
				DynamicMethod rerun = new DynamicMethod("Rerun" + type.Name, null, Type.EmptyTypes, type.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, type.TypeInitializer);
				il.Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				PlayerLoop.Frame(FrameTime);
			}
		}

		// Finger or mouse down at the first point (kept there pressFrames), moved along to the last, held there, then lifted.
		public static void Touch(Vector2 from, Vector2 to, int moveFrames, int holdFrames, int pressFrames = 0)
		{
			bool mobile = Main.MobileBuild();
			Pointer(from, TouchPhase.Began, mobile);
			for (int i = 0; i < pressFrames; i++)
			{
				Pointer(from, TouchPhase.Stationary, mobile);
			}
			for (int i = 1; i <= moveFrames; i++)
			{
				Pointer(Vector2.Lerp(from, to, i / (float)moveFrames), TouchPhase.Moved, mobile);
			}
			for (int i = 0; i < holdFrames; i++)
			{
				Pointer(to, TouchPhase.Stationary, mobile);
			}
			Pointer(to, TouchPhase.Ended, mobile);
		}

		private static void Pointer(Vector2 position, TouchPhase phase, bool mobile)
		{
			if (mobile)
			{
				Input.FeedTouch(0, position, phase);
			}
			else
			{
				Input.mousePosition = position;
				Input.FeedMouseButton(0, phase != TouchPhase.Ended);
			}
			Frames(1);
		}

		public static void Tap(float x, float y)
		{
			Touch(new Vector2(x, y), new Vector2(x, y), 0, 0);
		}

		// pressFrames: held at the first point before moving (a pyroblast is a hold, then a swipe)
		public static void Swipe(float x1, float y1, float x2, float y2, int pressFrames = 0)
		{
			Touch(new Vector2(x1, y1), new Vector2(x2, y2), SwipeFrames, 0, pressFrames);
		}

		public static void Hold(float x, float y, int frames)
		{
			Touch(new Vector2(x, y), new Vector2(x, y), 0, frames);
		}

		public static void Key(KeyCode key)
		{
			Input.FeedKey(key);
			Frames(1);
		}

		// The mouse wheel turned for one frame: the "Mouse ScrollWheel" axis at that value (positive: up).
		public static void Wheel(float axis)
		{
			Input.FeedAxis("Mouse ScrollWheel", axis);
			Frames(1);
		}

		// Taps the button that the scene shows carrying this action (and level number or upgrade), through Main's own
		// tap handling: false, and nothing happens, where no such button is shown. It stands in for a tap on the
		// button's place on screen, which is art that isn't here: a copy of the button (its action, values and
		// state: blocked, selected) is tapped in the middle of the screen.
		// A spell panel button is pressed at the bottom of the screen and its spell dragged straight up at
		// column X (the argument; the middle if none), as a player throws it from the panel.
		public static bool Press(GuiSprite.ButtonActions action, string argument = null)
		{
			bool spellPanel = action >= GuiSprite.ButtonActions.SpellFrostblast && action <= GuiSprite.ButtonActions.SpellAcidcloud;
			float x = Screen.width * 0.5f;
			if (spellPanel && argument != null)
			{
				x = float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture);
				argument = null;
			}
			GuiSprite real = Main.GuiButtons.Where(b => b != null).Select(b => b.GetComponent<GuiSprite>())
				.FirstOrDefault(b => b.ButtonAction == action && b.gameObject.activeInHierarchy && Matches(b, argument));
			if (real == null)
			{
				return false;
			}
			GameObject button = new GameObject("Press_" + action);
			GuiSprite sprite = button.AddComponent<GuiSprite>();
			sprite.ButtonAction = action;
			sprite.IntVariable = real.IntVariable;
			sprite.Upgrade = real.Upgrade;
			sprite.UpgradeRequired = real.UpgradeRequired;
			sprite.ButtonBlocked = real.ButtonBlocked;
			sprite.TabSelected = real.TabSelected;
			sprite.PressOnTap = real.PressOnTap;
			sprite.ColliderXByWidth = 0.5f;
			sprite.ColliderYByHeight = 0.5f;
			sprite.ColliderXSizeByWidth = 1;
			sprite.ColliderYSizeByHeight = 1;
			Main.GuiButtons.Insert(0, button);
			if (spellPanel)
			{
				Touch(new Vector2(x, Screen.height * 0.1f), new Vector2(x, Screen.height * 0.7f), SwipeFrames, 0);
			}
			else
			{
				Tap(Screen.width * 0.5f, Screen.height * 0.5f);
			}
			Main.GuiButtons.Remove(button);
			// what the press started on the button (a coroutine) lives as long as the scene's button
			button.transform.SetParent(real.transform, false);
			Frames(1);
			return true;
		}

		// The device's messages when the player leaves the app and comes back to it.
		public static void Leave()
		{
			PlayerLoop.SendMessageToAll("OnApplicationPause", true);
			PlayerLoop.SendMessageToAll("OnApplicationFocus", false);
			Frames(1);
			PlayerLoop.SendMessageToAll("OnApplicationFocus", true);
			PlayerLoop.SendMessageToAll("OnApplicationPause", false);
			Frames(1);
		}

		private static bool Matches(GuiSprite button, string argument)
		{
			return argument == null || button.IntVariable.ToString() == argument || string.Equals(button.Upgrade.ToString(), argument, StringComparison.OrdinalIgnoreCase);
		}

		// What the game shows: its state, then the text of every active text mesh.
		public static string Show()
		{
			StringBuilder show = new StringBuilder();
			show.AppendLine("state: " + Main.GameState + (Main.GameState == Main.GameStates.MainMenu ? " / " + Main.MainMenuTab : "") + (Main.GamePaused ? " (paused)" : ""));
			show.AppendLine("level: " + Main.CurrentLevel + ", wave " + Main.CurrentWaveNumber + " of " + Main.CurrentMaximumWaves + (Main.CurrentLevel == 0 ? ", tutorial step " + Main.CurrentTutorialStep : ""));
			show.AppendLine("gold: " + Save.Gold + ", unlocked levels: " + Save.UnlockedLevels + ", wall: " + Player.Health + "/" + Player.MaxHealth + ", mana: " + Mathf.RoundToInt(Player.Mana) + "/" + Player.MaxMana);
			show.AppendLine("monsters: " + string.Join(", ", Main.Monsters.Where(m => m != null).Select(m => m.name.Replace("(Clone)", "") + " " + ScreenPoint(m.transform.position))));
			show.AppendLine("spells: " + string.Join(", ", Main.Spells.Where(s => s != null).Select(s => s.GetComponent<Spell>().TypeOfSpell)));
			List<string> windows = new List<string>();
			if (Main.DialogWindowActive) windows.Add("dialog");
			if (Main.SelectLevelWindowActive) windows.Add("level window");
			if (Main.SelectUpgradeWindowActive) windows.Add("upgrade window");
			if (Main.GuiLocalesWindow != null) windows.Add("languages");
			if (Main.GuiAbout != null) windows.Add("about");
			if (Main.GuiRateGameWindow != null) windows.Add("rate the game");
			show.AppendLine("windows: " + string.Join(", ", windows));
			foreach (string text in Texts())
			{
				show.AppendLine("  \"" + text.Replace("\n", " / ") + "\"");
			}
			return show.ToString();
		}

		// Where a monster stands on screen, in pixels: where to aim.
		private static string ScreenPoint(Vector3 position)
		{
			Vector3 point = Camera.main.WorldToScreenPoint(position);
			return "(" + Mathf.RoundToInt(point.x) + "," + Mathf.RoundToInt(point.y) + ")";
		}

		public static IEnumerable<string> Texts()
		{
			return UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t));
		}
	}
}
