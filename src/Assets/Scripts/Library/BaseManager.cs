/*
 * Start subscribes Load to the save manager's load event; subclasses call LoadComplete to set
 * isLoaded and run actions queued by WhenLoaded.
 */
using LorvaTor.Injection;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace LorvaTor
{
	public class BaseManager : MonoBehaviour
	{
		[NonSerialized]
		public UnityEvent onLoad = new UnityEvent();

		[ReadOnly]
		public bool isLoaded;

		[ReadOnly]
		public string storageKey;

		[Inject( required: false )]
		protected SaveManager storage;

		protected virtual void Start()
		{
			// Must run first: it fills storage, which the next line uses.
			Injector.Inject( this );
			storage.onSaveLoaded.AddListener( this.Load );
		}

		public void WhenLoaded( UnityAction action )
		{
			if( isLoaded )
				action();
			else
				onLoad.AddListener( action );
		}

		protected virtual void Load()
		{

		}

		protected void LoadComplete()
		{
			isLoaded = true;
			// Listeners stay subscribed, so queued actions run again on any later LoadComplete.
			onLoad.Invoke();
		}

		public virtual void Save()
		{

		}

		public virtual void Clear()
		{
			Debug.LogWarning( "Clearing " + GetType().Name );
			storage.Set( storageKey, null );
			Load();
		}
	}
}
