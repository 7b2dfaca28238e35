/*
 * Loads Unity Resources assets by path and can remember them in a dictionary keyed by full path.
 * The prefab helpers prepend the Prefabs/ folder, LoadText returns a TextAsset's text or null, and
 * InstantiatePrefab clones a loaded prefab, under a parent when one is given.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceService : AbstractService {

    private Dictionary<string, Object> cachedResources;

    public ResourceService() {
        cachedResources = new Dictionary<string, Object>();
    }

    private string PrefabsRootPath
    {
        get { return "Prefabs/";}
    }

    public T LoadPrefab<T>(string path, bool cache = false) where T : Object {
        return GetResource<T>(PrefabsRootPath +  path, cache);
    }

    public T LoadResource<T>(string path, bool cache = false) where T : Object
    {
        return GetResource<T>(path, cache);
    }

    public string LoadText(string path, bool cache = false) {
        TextAsset asset = GetResource<TextAsset>(path, cache);
        return asset ? asset.text : null;
    }

    public T InstantiatePrefab<T>(string path, Transform parent = null, bool cache = false) where T : Object {
        if (parent != null) {
            return Object.Instantiate(LoadPrefab<T>(path, cache), parent);
        }
        return Object.Instantiate(LoadPrefab<T>(path, cache));
    }

    private T GetResource<T>(string path, bool cache) where T : Object {
        T resource;
        // A cached entry is returned even when later calls pass cache false. The key is the full
        // path, so LoadPrefab("X") and LoadResource("Prefabs/X") share one entry. A failed load
        // caches null, so later calls return null without retrying. The cast throws if a path was
        // cached as an incompatible type.
        if (cachedResources.ContainsKey(path)) {
            resource = (T) cachedResources[path];
        } else {
            resource = Resources.Load<T>(path);
            if (cache) {
                cachedResources.Add(path, resource);
            }
        }
        return resource;
    }
}
