/*
 * When enabled, copies serialized ambient, fog and lightmap settings into the global
 * RenderSettings and LightmapSettings. Each enable overwrites what was there before.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace com.telsaren.wolf
{
	public class LightingSetting : MonoBehaviour
	{
		[SerializeField]
		private AmbientMode ambientMode;
		[SerializeField]
		private Color ambientSkyColor;
		[SerializeField]
		private Color ambientEquatorColor;
		[SerializeField]
		private Color ambientGroundColor;

		[SerializeField]
		private bool fog;
		[SerializeField]
		private Color fogColor;
		[SerializeField]
		private FogMode fog_mode=FogMode.Linear;
		[SerializeField]
		private float fogDensity;

		/// <summary>
		/// Holds the far and near lightmap textures for one lightmap index, which are copied into
		/// LightmapData on enable.
		/// </summary>
		[Serializable]
		class LightmapDataEx
		{
			[SerializeField]
			public Texture2D lightmapFar;
			[SerializeField]
			public Texture2D lightmapNear;
		}

		[SerializeField]
		private LightmapsMode lightmapsMode;
		[SerializeField]
		private LightmapDataEx[] lightingmap;

		void OnEnable()
		{

			RenderSettings.ambientMode = ambientMode;
			switch (ambientMode) {
			// Skybox ambient light comes from the skybox, so no colors are set. Flat uses only the
			// sky color as its single ambient color.
			case AmbientMode.Skybox:
				break;
			case AmbientMode.Trilight:
				RenderSettings.ambientSkyColor = ambientSkyColor;
				RenderSettings.ambientEquatorColor = ambientEquatorColor;
				RenderSettings.ambientGroundColor = ambientGroundColor;
				break;
			case AmbientMode.Flat:
				RenderSettings.ambientSkyColor = ambientSkyColor;
				break;

			}

			RenderSettings.fog = fog;
			// When fog is off, the previous fog color, mode and density are left unchanged.
			if (fog) {
				RenderSettings.fogColor = fogColor;
				RenderSettings.fogMode = fog_mode;
				RenderSettings.fogDensity = fogDensity;
			}
			LightmapData[] lightdatas = null;
			// An empty or missing array leaves lightdatas null, and that null is assigned as is.
			if (lightingmap!=null&&lightingmap.Length>0) {
				lightdatas = new LightmapData[lightingmap.Length];
				for (int i = 0; i < lightingmap.Length; i++) {
					lightdatas[i] = new LightmapData();
					lightdatas[i].lightmapFar = lightingmap[i].lightmapFar;
					lightdatas[i].lightmapNear = lightingmap[i].lightmapNear;
				}
			}

			LightmapSettings.lightmaps = lightdatas;
			LightmapSettings.lightmapsMode = lightmapsMode;
		}


	}
}
