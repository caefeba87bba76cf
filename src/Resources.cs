using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's loader, used in place of the engine's Resources: it keeps what it has loaded (the
/// sprites of an atlas, the asset bundles) until CacheDelete.
/// </summary>
public class Resources
{
	private static readonly Dictionary<string, Sprite[]> _atlasCache = new Dictionary<string, Sprite[]>();
	private static readonly Dictionary<string, AssetBundle> _bundleCache = new Dictionary<string, AssetBundle>();

	public static Object Load(string path)
	{
		return UnityEngine.Resources.Load(path);
	}

	public static T Load<T>(string path) where T : Object
	{
		return UnityEngine.Resources.Load<T>(path);
	}

	/// <summary>
	/// The sprite of the given name in an atlas; one loaded on its own when the atlas lacks it.
	/// </summary>
	public static Sprite GetSprite(string atlasPath, string spriteName)
	{
		Sprite[] sprites;
		if (!_atlasCache.TryGetValue(atlasPath, out sprites))
		{
			sprites = UnityEngine.Resources.LoadAll<Sprite>(atlasPath);
			_atlasCache[atlasPath] = sprites;
		}
		foreach (Sprite sprite in sprites)
		{
			if (sprite.name == spriteName) return sprite;
		}
		return UnityEngine.Resources.Load<Sprite>(atlasPath + "/" + spriteName);
	}

	public static AssetBundle LoadAssetBundle(string path)
	{
		AssetBundle bundle;
		if (_bundleCache.TryGetValue(path, out bundle) && bundle != null)
		{
			return bundle;
		}
		bundle = AssetBundle.LoadFromFile(path);
		_bundleCache[path] = bundle;
		return bundle;
	}

	public static void CacheDelete()
	{
		_atlasCache.Clear();
		foreach (AssetBundle bundle in _bundleCache.Values)
		{
			if (bundle != null) bundle.Unload(false);
		}
		_bundleCache.Clear();
		UnityEngine.Resources.UnloadUnusedAssets();
	}
}
