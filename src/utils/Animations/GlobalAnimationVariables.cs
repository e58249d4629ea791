/*
 * Gives one shared component that holds the integer values Frame and DeviceLevel, and keeps it
 * available in edit mode too. The static accessor finds or creates that component on first use. A
 * created instance lives on a new GameObject that persists across scene loads.
 */
using UnityEngine;

namespace utils.Animations
{

    [ExecuteInEditMode]
    public class GlobalAnimationVariables : MonoBehaviour
    {
        public int Frame;
        public int DeviceLevel;

        private static GlobalAnimationVariables _instance;

        public static GlobalAnimationVariables instance
        {
            get
            {
                if (_instance == null)
                {
                    // The lookup runs only while the cached reference is null, so after the first
                    // success later calls skip the scene search.
                    _instance = (GlobalAnimationVariables)FindObjectOfType(typeof(GlobalAnimationVariables));

                    // When duplicates exist, it logs an error and returns whichever instance
                    // FindObjectOfType picked, without removing the others.
                    if (FindObjectsOfType(typeof(GlobalAnimationVariables)).Length > 1)
                    {
                        Debug.LogError("[Singleton] Something went really wrong " +
                            " - there should never be more than 1 singleton!" +
                            " Reopening the scene might fix it.");
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<GlobalAnimationVariables>();
                        singleton.name = "(singleton) " + typeof(GlobalAnimationVariables).ToString();

                        // Without DontDestroyOnLoad, the created object would be destroyed on the
                        // next scene load, and the following access would create another.
                        DontDestroyOnLoad(singleton);

                        Debug.Log("[Singleton] An instance of " + typeof(GlobalAnimationVariables) +
                            " is needed in the scene, so '" + singleton +
                            "' was created with DontDestroyOnLoad.");
                    }
                    else
                    {
                        Debug.Log("[Singleton] Using instance already created: " +
                            _instance.gameObject.name);
                    }
                }

                return _instance;
            }
        }
    }
}
