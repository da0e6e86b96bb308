/*
 * A ScriptableObject that holds a world's tile blocks, each with a selection probability, along
 * with its lightmap textures. ApplyLightmap turns these textures into scene lightmap data.
 * AddBlock appends a tile with the default probability of 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldDefData  : ScriptableObject
{
	
	[Serializable]
	public class WorldElement
	{
		public GameObject tileBlock;

		/// <summary>
		/// WorldBuilder picks the first element whose value is at least a random number from 0 to
		/// 1, so with the default of 1 an earlier element always wins over later ones.
		/// </summary>
		public float probability = 1;

		public WorldElement(WorldTileBlock go)
		{
			tileBlock = go.gameObject;
		}
	}

	public List<WorldElement> Elements = new List<WorldElement>();


	public GameObject SpawningPool;

	public List<Texture2D> lmLight;
	public List<Texture2D> lmShadow;

	public void AddBlock(WorldTileBlock go)
	{
		Elements.Add(new WorldElement(go));
	}


	/// <summary>
	/// Builds one LightmapData for each light texture and pairs it with the shadow mask at the same
	/// index when there is one. With 3 light and 2 shadow textures, the third entry has no shadow
	/// mask, and any extra shadow textures are ignored. With no light textures, the current
	/// lightmaps are left as they are.
	/// </summary>
	public void ApplyLightmap()
	{
		if(lmLight == null)
		{
			return;
		}

		if (lmLight.Count == 0)
		{
			return;
		}
		
		int i = 0;

		List<LightmapData> data = new List<LightmapData>();
		for (i = 0; i < lmLight.Count; i++)
		{
			LightmapData location = new LightmapData();
			location.lightmapColor = lmLight[i];

			if (lmShadow != null && i < lmShadow.Count)
			{
				location.shadowMask = lmShadow[i];
			}

			data.Add(location);
		}

		if (Debug.isDebugBuild)
		{
			Debug.LogWarning("Applying lightmap: " + data.Count + " elements");
		}

		LightmapSettings.lightmaps = data.ToArray();
		// Non-directional mode means only the color and shadow-mask textures set above are used.
		LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
	}
}
