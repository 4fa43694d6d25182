/*
 * Wraps the current Save for the rest of the game and raises events. LoadSave replaces the Save
 * and fires onSaveLoaded, Set writes a value and fires onSaveUpdated, and Clear installs a fresh
 * Save and fires both, loaded first. Get and Set need current to be non-null.
 */
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;

namespace LorvaTor {
    public class SaveManager : MonoBehaviour {
        public Save current;

        [HideInInspector]
        public UnityEvent onSaveLoaded = new UnityEvent();

        [HideInInspector]
        public UnityEvent onSaveUpdated = new UnityEvent();

        public void LoadSave(Save save) {
            current = save;
            onSaveLoaded.Invoke();
        }

        public T Get<T>(string key) {
            return current.Get<T>(key);
        }

        public void Set(string key, object value) {
            current.Set(key, value);
            onSaveUpdated.Invoke();
        }

        public void Clear() {
            LoadSave(new Save());
            onSaveUpdated.Invoke();
        }
    }
}
