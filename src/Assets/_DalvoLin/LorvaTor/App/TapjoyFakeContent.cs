/*
 * Scene that counts down duration in real seconds and shows the rounded remainder. When the count
 * reaches zero it raises onComplete and removes itself. The close button raises onCancel and
 * removes the scene instead.
 */
using UnityEngine;
using LorvaTor;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

namespace App
{
    public class TapjoyFakeContent : SceneController
    {
        public const string SCENE = "TapjoyFakeContent";

        public Text text;

        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onCancel = new UnityEvent();

        public float duration = 3f;
        
        public void OnButtonClose() { onCancel.Invoke();  Remove(); }

        void Update()
        {
            // Unscaled time keeps the countdown running while the game's time scale is zero.
            duration -= Time.unscaledDeltaTime;
            text.text = Mathf.RoundToInt(duration).ToString();

            if (duration <= 0)
            {
                // Setting a large value stops later Update calls, made before the scene is
                // removed, from raising onComplete again.
                duration = 10000;
                onComplete.Invoke();
                Remove();
            }
        }

        void Remove()
        {
            scenes.Remove(SCENE);
        }
    }
}
