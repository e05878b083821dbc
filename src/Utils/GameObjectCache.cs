/*
 * Remembers the objects found by name with GameObject.Find; one that is gone is looked up again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Code.Utils
{
    public class GameObjectCache
    {
        private readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

        public void Reset()
        {
            cache.Clear();
        }

        public GameObject Get(string name)
        {
            if (!cache.TryGetValue(name, out var found) || found == null)
            {
                found = GameObject.Find(name);
                cache[name] = found;
            }
            return found;
        }
    }
}
