// The start: does Unity's part for the first scene, then reads commands on standard input.
using System;
using System.Globalization;
using Assets.Scripts;
using UnityEngine;

namespace WizardSwipe.Host
{
	public static class Program
	{
		/// <summary>
		/// Keep this list in step with the cases in Run, since every input error prints it as the
		/// usage hint.
		/// </summary>
		private const string Help = "commands: frames N | tap X Y | swipe X1 Y1 X2 Y2 [N] | hold X Y N | key NAME | wheel D | press ACTION [ARG] | leave | show | quit";

		public static int Main(string[] args)
		{
			RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
			// The bound stops at the second-to-last argument, so a trailing "--platform" with no
			// value is ignored. If the flag is repeated, the last one wins.
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--platform")
				{
					platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true);
				}
			}
			Scene.Start(platform, PlayerPrefs.FilePath);
			Console.WriteLine("Wizard Swipe on " + platform + ", screen " + Screen.width + "x" + Screen.height + ". " + Help);

			string line;
			// QuitRequested is checked before each read, so a quit raised inside a command ends
			// the loop at once. End of input (null) ends it too.
			while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
			{
				string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
				{
					continue;
				}
				// Missing words, bad numbers and unknown names print the help and the loop
				// continues. Any other exception is not caught and ends the program.
				try
				{
					if (!Run(words))
					{
						break;
					}
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is IndexOutOfRangeException)
				{
					Console.WriteLine("? " + e.Message + "\n" + Help);
				}
			}
			return 0;
		}

		private static bool Run(string[] words)
		{
			switch (words[0])
			{
				case "frames":
					Scene.Frames(Number(words[1]));
					break;
				case "tap":
					Scene.Tap(Number(words[1]), Number(words[2]));
					break;
				case "swipe":
					// The fifth number is optional and becomes 0 when absent.
					Scene.Swipe(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]), words.Length > 5 ? Number(words[5]) : 0);
					break;
				case "hold":
					Scene.Hold(Number(words[1]), Number(words[2]), Number(words[3]));
					break;
				case "key":
					Scene.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					break;
				case "wheel":
					Scene.Wheel(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "press":
					if (!Scene.Press((GuiSprite.ButtonActions)Enum.Parse(typeof(GuiSprite.ButtonActions), words[1], true), words.Length > 2 ? words[2] : null))
					{
						Console.WriteLine("no " + words[1] + " button" + (words.Length > 2 ? " " + words[2] : "") + " on screen");
					}
					break;
				case "leave":
					Scene.Leave();
					break;
				case "show":
					Console.Write(Scene.Show());
					break;
				case "quit":
					return false;
				default:
					throw new FormatException("unknown command '" + words[0] + "'");
			}
			return true;
		}

		private static int Number(string word)
		{
			return int.Parse(word, CultureInfo.InvariantCulture);
		}
	}
}
