/*
 * A FIFO queue plus a playing flag. Play, or Add while AutoPlay is on, starts the first action.
 * Before each action runs, onItemStart gets that action's target. When the queue is empty at a
 * step, playing is cleared and onQueueCompleted fires. Actions added while playing wait their
 * turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
    // Runs actions one after another, each one ends with EndItem
    public class ActionQueue : MonoBehaviour
    {
        [Serializable]
        public class ItemEvent : UnityEvent<Transform> { }

        class Item
        {
            public Action action;
            public Transform target;
        }

        [Tooltip("Plays as soon as an action is added")]
        public bool AutoPlay = true;

        [NonSerialized]
        public UnityEvent onQueueCompleted = new UnityEvent();
        [NonSerialized]
        public ItemEvent onItemStart = new ItemEvent();

        Queue<Item> items = new Queue<Item>();
        bool playing;

        public void Add(Action action, Transform target = null)
        {
            items.Enqueue(new Item { action = action, target = target });
            if (AutoPlay)
            {
                Play();
            }
        }

        public int Count()
        {
            return items.Count;
        }

        public void Play()
        {
            // Stops a second chain from starting while an action is still waiting for EndItem.
            if (playing)
            {
                return;
            }
            playing = true;
            Next();
        }

        public void EndItem()
        {
            // EndItem before Play, or after the queue has completed, does nothing.
            if (playing)
            {
                Next();
            }
        }

        void Next()
        {
            if (items.Count == 0)
            {
                playing = false;
                onQueueCompleted.Invoke();
                return;
            }
            var item = items.Dequeue();
            onItemStart.Invoke(item.target);
            item.action();
        }
    }
}
