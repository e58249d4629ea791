/*
 * Maps item names to resource paths from a JSON config and loads or instantiates them through the
 * shared resource manager. The map is read once in the constructor, so later config changes are
 * not picked up.
 */
using System.Collections.Generic;
using Engine;
using UnityEngine;

namespace app
{
    /// <summary>
    /// загрузчик префабов на основе ResourceManager'a
    /// </summary>
    public class Library : ILibrary
    {
        private readonly IResourceManager _resourceManager;
        private readonly ILog _log;
        //путь ресурса по имени
        private Dictionary<string, string> _items;

        public Library(string configName, IResourceManager resourceManager, ILog log)
        {
            _resourceManager = resourceManager;
            _log = log;
            _items = Utils.loadObjectFromJson<Dictionary<string, string>>(configName, resourceManager);
        }

        public Transform createMovieClip(string name)
        {
            string path;
            if (!_items.TryGetValue(name, out path))
            {
                _log.logErrorFormat("library item not found: name={0}", name);
            }
            return _resourceManager.createInstanceAndGetComponent<Transform>(path);
        }

        /// <summary>
        /// Lets callers check a name first, since both create methods log an error when the name is
        /// absent.
        /// </summary>
        public bool isPathAvailable(string name)
        {
            return _items.ContainsKey(name);
        }

        public T createObject<T>(string name) where T : Object
        {
            string path;
            if (!_items.TryGetValue(name, out path))
            {
                _log.logErrorFormat("library item not found: name={0}", name);
            }
            // Unlike createMovieClip, this loads the asset without instantiating it, for example
            // the Sprite that image bindings display.
            return _resourceManager.load<T>(path);
        }
    }
}
