// Stand-in for the 2D Toolkit plug-in's sprite types (tk2d*): sprites keep their colour, scale, dimensions,
// clip rectangle and sprite name; the animator keeps the clip it plays. There is no art: any sprite name is
// taken, as a blank sprite.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public int regionW;
	public int regionH;
}

public class tk2dSpriteCollectionData : Object
{
	private readonly List<string> _spriteNames = new List<string>();

	public int GetSpriteIdByName(string spriteName)
	{
		if (!_spriteNames.Contains(spriteName))
		{
			_spriteNames.Add(spriteName);
		}
		return _spriteNames.IndexOf(spriteName);
	}
}

public static class tk2dSystem
{
	public static T LoadResourceByName<T>(string resourceName) where T : tk2dSpriteCollectionData, new()
	{
		T collection = new T();
		collection.name = resourceName;
		return collection;
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	private tk2dSpriteDefinition _currentSprite = new tk2dSpriteDefinition();

	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return _currentSprite; }
	}

	public bool SetSprite(string spriteName)
	{
		_currentSprite = new tk2dSpriteDefinition();
		_currentSprite.name = spriteName;
		return true;
	}

	public bool SetSprite(tk2dSpriteCollectionData collection, string spriteName)
	{
		return SetSprite(spriteName);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public string CurrentClipName { get; private set; }

	public bool Playing { get; private set; }

	public void Play()
	{
		Playing = true;
	}

	public void Play(string clipName)
	{
		CurrentClipName = clipName;
		Playing = true;
	}

	public void StopAndResetFrame()
	{
		Playing = false;
	}
}
