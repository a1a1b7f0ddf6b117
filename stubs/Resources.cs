// Stand-in for Unity's Resources, TextAsset and AudioClip. Resources.Load(path) gives a TextAsset where a
// text file of that path sits in the game's Resources folder (copied beside the program); otherwise a blank
// placeholder prefab named after the path, built with the layer, components and values that the prefab
// manifest (Resources/Prefabs.txt) gives that path and its children. Load<AudioClip> gives a blank clip
// named after the path. There is no art and no sound.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.Serialization;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
	}

	public static class Resources
	{
		private const string ManifestName = "Prefabs.txt";
		internal static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
		private static Dictionary<string, List<string>> _manifest;

		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

		public static Object Load(string path)
		{
			Object asset;
			if (!Loaded.TryGetValue(path, out asset))
			{
				// Where no text file exists, this builds a placeholder prefab rather than giving
				// null as Unity does for a missing asset. Either result is cached per path in
				// Loaded, so later loads of that path return the same object.
				asset = (Object)LoadText(path) ?? BuildPrefab(path);
				Loaded[path] = asset;
			}
			return asset;
		}

		// As Load, typed; a sound (AudioClip) is a blank clip named after its path, as there are no sounds.
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) != typeof(AudioClip))
			{
				return Load(path) as T;
			}
			Object clip;
			if (!Loaded.TryGetValue(path, out clip) || !(clip is AudioClip))
			{
				// Any path gives a blank clip here, with no audio data, where Unity gives null for
				// a path that holds no clip. The clip also replaces whatever an untyped Load had
				// cached for that path.
				clip = new AudioClip();
				clip.name = path.Substring(path.LastIndexOf('/') + 1);
				Loaded[path] = clip;
			}
			return (T)clip;
		}

		private static TextAsset LoadText(string path)
		{
			// Only a .txt file counts as text here; Unity also loads TextAssets from other
			// extensions such as .json, .bytes or .csv.
			string file = Path.Combine(Folder, path + ".txt");
			if (!File.Exists(file))
			{
				return null;
			}
			TextAsset text = new TextAsset();
			text.name = Path.GetFileName(path);
			text.text = File.ReadAllText(file);
			return text;
		}

		private static GameObject BuildPrefab(string path)
		{
			GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
			prefab.Placeholder = true;
			foreach (KeyValuePair<string, List<string>> section in Manifest)
			{
				if (section.Key == path || section.Key.StartsWith(path + "/", StringComparison.Ordinal))
				{
					// A child path in the manifest comes to exist because Find on a placeholder
					// makes blank children for names it lacks.
					GameObject target = section.Key == path ? prefab : prefab.transform.Find(section.Key.Substring(path.Length + 1)).gameObject;
					foreach (string line in section.Value)
					{
						Apply(target, line);
					}
				}
			}
			return prefab;
		}

		private static Dictionary<string, List<string>> Manifest
		{
			get
			{
				if (_manifest == null)
				{
					_manifest = new Dictionary<string, List<string>>();
					List<string> current = null;
					string file = Path.Combine(Folder, ManifestName);
					foreach (string rawLine in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
					{
						string line = rawLine.Trim();
						if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
						{
							continue;
						}
						if (line.StartsWith("[", StringComparison.Ordinal))
						{
							string key = line.Substring(1, line.IndexOf(']') - 1);
							if (!_manifest.TryGetValue(key, out current))
							{
								current = new List<string>();
								_manifest[key] = current;
							}
							continue;
						}
						current.Add(line);
					}
				}
				return _manifest;
			}
		}

		// The "[*]" section: values every blank component of that type starts with on a placeholder (art sizes
		// that any real prefab carries).
		internal static void ApplyDefaults(Component component)
		{
			List<string> defaults;
			if (Manifest.TryGetValue("*", out defaults))
			{
				foreach (string line in defaults)
				{
					if (SettingType(line).IsInstanceOfType(component))
					{
						SetMember(component, line);
					}
				}
			}
		}

		// "layer = 9", "+ Monster", "Monster.Health = 10"
		private static void Apply(GameObject target, string line)
		{
			if (line.StartsWith("+", StringComparison.Ordinal))
			{
				target.AddComponent(FindType(line.Substring(1).Trim()));
				return;
			}
			int equals = line.IndexOf('=');
			string name = line.Substring(0, equals).Trim();
			string value = line.Substring(equals + 1).Trim();
			int dot = name.IndexOf('.');
			if (dot < 0)
			{
				switch (name)
				{
					case "layer":
						target.layer = int.Parse(value, CultureInfo.InvariantCulture);
						break;
					case "active":
						target.SetActive(bool.Parse(value));
						break;
					default:
						throw new FormatException("Prefab manifest: unknown setting '" + line + "'");
				}
				return;
			}
			SetMember(target.components.FindLast(SettingType(line).IsInstanceOfType), line);
		}

		// The component type of a "Component.Field = value" line.
		private static Type SettingType(string line)
		{
			return FindType(line.Substring(0, line.IndexOf('.')).Trim());
		}

		private static Type FindType(string name)
		{
			Type found;
			if (Types.TryGetValue(name, out found))
			{
				return found;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type type in assembly.GetTypes())
				{
					if ((type.Name == name || type.FullName == name) && typeof(Component).IsAssignableFrom(type))
					{
						Types[name] = type;
						return type;
					}
				}
			}
			throw new FormatException("Prefab manifest: no component type '" + name + "'");
		}

		private static void SetMember(Component component, string line)
		{
			int dot = line.IndexOf('.');
			int equals = line.IndexOf('=');
			string memberName = line.Substring(dot + 1, equals - dot - 1).Trim();
			string value = line.Substring(equals + 1).Trim();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type type = component.GetType(); type != null; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(flags | BindingFlags.DeclaredOnly))
				{
					FormerlySerializedAsAttribute former = (FormerlySerializedAsAttribute)Attribute.GetCustomAttribute(field, typeof(FormerlySerializedAsAttribute));
					if (field.Name == memberName || (former != null && former.oldName == memberName))
					{
						field.SetValue(component, Parse(field.FieldType, value));
						return;
					}
				}
				PropertyInfo property = type.GetProperty(memberName, flags | BindingFlags.DeclaredOnly);
				if (property != null && property.CanWrite)
				{
					property.SetValue(component, Parse(property.PropertyType, value), null);
					return;
				}
			}
			throw new FormatException("Prefab manifest: no member '" + memberName + "' in " + component.GetType().Name);
		}

		private static object Parse(Type type, string value)
		{
			if (type.IsArray)
			{
				string[] parts = value.Length == 0 ? new string[0] : value.Split(';');
				Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
				for (int i = 0; i < parts.Length; i++)
				{
					array.SetValue(Parse(type.GetElementType(), parts[i].Trim()), i);
				}
				return array;
			}
			Type underlying = Nullable.GetUnderlyingType(type);
			if (underlying != null)
			{
				return Parse(underlying, value);
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, value);
			}
			if (type == typeof(string) || (value.Length == 0 && !type.IsValueType))
			{
				return type == typeof(string) ? value : null;
			}
			if (type != typeof(Vector2) && type != typeof(Vector3) && type != typeof(Color))
			{
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			float[] numbers = Array.ConvertAll(value.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
			if (type == typeof(Vector2))
			{
				return new Vector2(numbers[0], numbers[1]);
			}
			if (type == typeof(Vector3))
			{
				return new Vector3(numbers[0], numbers[1], numbers.Length > 2 ? numbers[2] : 0);
			}
			return new Color(numbers[0], numbers[1], numbers[2], numbers.Length > 3 ? numbers[3] : 1);
		}
	}
}
