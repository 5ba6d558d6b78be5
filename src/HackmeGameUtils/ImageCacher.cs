/*
 * Caches sprites loaded from Resources by path in one shared instance, so repeated lookups skip
 * reloading until clearCache.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HackmeGameUtils
{
	public class ImageCacher
	{
		private Dictionary<string, Sprite> library { get; set; } = new Dictionary<string, Sprite>();

		public static ImageCacher sharedManager = new ImageCacher();

		public Sprite getImageByPath(string path)
		{
			if (this.library.ContainsKey(path))
			{
				return this.library[path];
			}
			Sprite sprite = Resources.Load<Sprite>(path);
			// Only found sprites are cached, so a missing path calls Resources.Load again on every
			// lookup.
			if (sprite != null)
			{
				this.library.Add(path, sprite);
			}
			return sprite;
		}

		public void clearCache()
		{
			this.library.Clear();
		}
	}
}
