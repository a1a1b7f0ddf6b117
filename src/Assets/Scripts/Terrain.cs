/*
 * Picks the tint applied to monsters for a terrain type: Standard is warm, Swamp is greenish, and
 * every other terrain leaves them untinted white.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class Terrain
	{
		public enum TerrainType
		{
			Standard,
			Swamp,
			Snow,
			Lava,
			Rocky,
		}

		public static Color MonsterColor(TerrainType terrainType)
		{
			switch (terrainType)
			{
				case TerrainType.Standard:
					return new Color(1f, 0.95f, 0.9f, 1f);
				case TerrainType.Swamp:
					return new Color(0.9f, 1f, 0.8f, 1f);
				default:
					return new Color(1f, 1f, 1f, 1f);
			}
		}
	}
}
