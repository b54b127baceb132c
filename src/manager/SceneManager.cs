/*
 * Loads a scene through a temporary GameObject whose coroutine survives the load. The coroutine
 * restarts the global game state, waits one frame, loads the level asynchronously, polls until it
 * finishes and then destroys its own object.
 */
using System.Collections;
using UnityEngine;

namespace manager {
    public class SceneManager : MonoBehaviour {
        public static void Load(string name) {
            GameObject go = new GameObject("SceneManager");
            SceneManager manager = go.AddComponent<SceneManager>();
            manager.StartCoroutine(manager.InnerLoad(name));
        }

        private IEnumerator InnerLoad(string name) {
            DontDestroyOnLoad(gameObject);
            GlobalScene.RestartGame();
            yield return null;

            AsyncOperation async = Application.LoadLevelAsync(name);
            while (!async.isDone) {
                yield return 0;
            }
            Destroy(gameObject);
        }
    }
}
