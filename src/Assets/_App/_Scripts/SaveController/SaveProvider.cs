/*
 * Defines the base contract for save backends, which are MonoBehaviours that must be initialized
 * before use. Init, which is the default or overridden in a subclass, ends in
 * InitializationComplete. That call stores the result and notifies listeners that were queued
 * through WhenInitialized. Subclasses override IsAvailable, ReadSave and WriteSave, which by
 * default report available and do nothing.
 */
using System;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;

namespace App
{ 
    public class SaveProviderEvent : UnityEvent<SaveProvider>
    {
    }
    /// <summary>
    /// Base class for save providers
    /// </summary>
    public class SaveProvider : MonoBehaviour
    {
        public string description;
        [HideInInspector]
        public bool initialized;
        [HideInInspector]
        public SaveProviderEvent onInitialized = new SaveProviderEvent();
 
        virtual public void Init()
        {
            InitializationComplete();
        }
 
        /// <summary>
        /// The component is disabled on failure, but initialized is still set to true, so waiters
        /// are released either way.
        /// </summary>
        protected void InitializationComplete(bool success = true)
        {
            this.enabled = success;
            this.initialized = true;
            onInitialized.Invoke(this);
        }
        
        /// <summary>
        /// Runs the callback at once if already initialized, otherwise queues it. Queued listeners
        /// stay on the event and fire again on any later InitializationComplete.
        /// </summary>
        public void WhenInitialized(UnityAction<SaveProvider> callback)
        {
            if(initialized)
            {
                callback.Invoke(this);
            }
            else
            {
                onInitialized.AddListener(callback);
            }

        }

        virtual public bool IsAvailable()
        {
            return true;
        }

        public bool IsInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// The base version never calls onRead, so a caller that waits for the callback waits
        /// forever unless a subclass overrides this.
        /// </summary>
        virtual public void ReadSave(string key, Action<SaveProvider, byte[]> onRead)
        {
        }

        virtual public void WriteSave(string key, byte[] bytes, Action<SaveProvider> onWrite = null)
        {
        }
    }
}
