/*
 * Loads a comma-separated table from Resources in Awake that maps sprite keys to an atlas, a
 * sprite name and a sizing rule, and exposes it through a static instance. SetSprite looks up a
 * key, switches the UISprite's atlas when it differs, sets the sprite name and sizes it. GetFont
 * finds a font by name among the assigned fonts. Awake must have run before the static methods are
 * used.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using com.brabenor.tool;



namespace com.brabenor.ui
{
	public class AtlasDictionary: MonoBehaviour
	{
		class AtlasEntry
		{
			public enum PixelType{
				None,
				Pixel,
				Scale
			}
			public UIAtlas atlas;
			public string spname;
			public PixelType type;
			public int width;
			public int height;

			/// <summary>
			/// Column 0 is the key and column 1 the atlas name; this reads columns 2 to 5, so a
			/// line with fewer than six fields or an unknown type name throws.
			/// </summary>
			public AtlasEntry (UIAtlas atlas, string[] sp)
			{
				this.atlas = atlas;
				spname = sp [2];
				type = (PixelType)System.Enum.Parse (typeof(PixelType), sp [3]);
				width = int.Parse (sp [4]);
				height = int.Parse (sp [5]);
			}
			
		}
		[SerializeField]
		private UIAtlas[] atlases;

		[SerializeField]
		private UIFont[] fonts;

		private static AtlasDictionary instance;

		Dictionary<string, AtlasEntry> dic_entries;

		void Awake ()
		{
			instance = this;
			DontDestroyOnLoad (gameObject);

			dic_entries = new Dictionary<string, AtlasEntry>();
			string config_content = Resources.Load<TextAsset> ("Data/config_atlas_entry").text;
			StringReader sr = new StringReader (config_content);
			string line;
			// Reading stops at the first empty line as well as at the end of the text, and a
			// duplicate key makes Add throw.
			while (!string.IsNullOrEmpty(line = sr.ReadLine())) {
				string[] strs = line.Split (',');
				string key = strs [0];
				string atlas_name = strs [1];
				// An atlas name not found among atlases stores a null atlas.
				dic_entries.Add (key, new AtlasEntry (GetAtlas (atlas_name), strs));
			}
		}

		UIAtlas GetAtlas(string a_key)
		{
			for (int i=0; i<atlases.Length; i++) {
				if (atlases [i].name == a_key) {
					return atlases [i];
				}
			}
			return null;
		}

		AtlasEntry GetSpriteData (string key)
		{
			if (dic_entries.ContainsKey (key)) {
				return dic_entries [key];
			}
			return null;
		}
		

		public static void SetSprite (UISprite sprite, string key)
		{
			// Calls made before Awake return without changing the sprite.
			if (instance == null)
				return;
			AtlasEntry t_Data = instance.GetSpriteData (key);
			if (t_Data == null) {
                TestTool.Log("UI_Tool", "Null Data:" + key);
				return;
			}
			bool t_AtlasChange = false;
			if (sprite.atlas != t_Data.atlas) {
				sprite.atlas = t_Data.atlas;
				t_AtlasChange = true;
			}
			sprite.spriteName = t_Data.spname;
			
			// Type None leaves the current size untouched.
			if(t_Data.type == AtlasEntry.PixelType.Pixel)
			{
				sprite.width = t_Data.width;
				sprite.height = t_Data.height;
			}
			else if(t_Data.type == AtlasEntry.PixelType.Scale)
			{
				// Scale treats width and height as percentages of the pixel-perfect size: 50 on a
				// 64-pixel sprite gives 32, with integer division truncating.
				sprite.MakePixelPerfect();
				sprite.width = sprite.width * t_Data.width/100;
				sprite.height = sprite.height * t_Data.height/100;
			}
		}

		public static UIFont GetFont(string name)
		{
			UIFont[] fonts = instance.fonts;
			for(int i=0; i<fonts.Length; i++)
			{
				if(fonts[i].name == name)
				{
					return fonts[i];
				}
			}
			// Null when no assigned font has that name.
			return null;
		}
	}
}
