/*
 * Holds at most one tower on a build spot and drives its life cycle: spawning it as a real or
 * preview tower, selling it, cancelling a preview and upgrading it, each with sound, VFX, scale
 * tweens and UnityEvents. Start must inject gameSound before any of these run, since each of these
 * calls plays a sound through it. isPreview is shared state: SpawnTower sets it, UpdatePreview
 * reads it to switch targeting off, and SellTower and CancelPreview check it to decide which of
 * them may remove the tower.
 */
using System;
using UnityEngine;
using DG.Tweening;
using LorvaTor;
using Sound;
using LorvaTor.Injection;
using UnityEngine.Events;

namespace App
{
	public class TowerFoundation : MonoBehaviour 
	{
		public Tower tower;

		[ReadOnly]
		public bool isPreview;

		// VFX
		[Header("VFX")]	
		public Transform spawnVFX;
		public Transform upgradeVFX;

		// Audio
		[Header("Audio")]	
		public AudioClip buildSound;
		public AudioClip previewSound;
		public AudioClip cancelSound;
		public AudioClip sellSound;
		public AudioClip upgradeSound;
		[Inject(false)]
		private GameSound gameSound;

		public bool canSell = true;

		[Header("Events")]	
		public UnityEvent onSpawnTower = new UnityEvent();
		public UnityEvent onSellTower = new UnityEvent();
		public UnityEvent onUpgradeTower = new UnityEvent();

		void Start ()
		{
			Injector.Inject(this);
		}

		public Tower SpawnTower (TowerType type, bool preview = false)
		{
			// Calling again on an occupied foundation with preview false turns a preview tower
			// into a built one without a new instance; the type argument is then ignored.
			isPreview = preview;

			// Sound FX
			gameSound.Play(isPreview && previewSound != null ? previewSound : buildSound, gameObject, 1);

			// VFX
			if (spawnVFX != null && !isPreview)
			{
				Instantiate(spawnVFX, transform.position + new Vector3(0,1,0), Quaternion.identity);
			}
			
			// Update Existing Tower
			if (tower != null)
			{
				// Set Preview
				UpdatePreview();

				// Pop
				UI.Animations.feedback.PopScale(tower.transform, 0.3f, 1.1f, null,1, true);

				return tower;
			}

			// Spawn
			tower = GameObject.Instantiate( type.prefab.GetComponent<Tower>() );
			tower.transform.SetParent(transform);
			tower.transform.position = transform.position ;

			// Set Preview
			UpdatePreview();

			// Starts near zero scale so the tween grows it in; SetUpdate(true) runs the tween on
			// unscaled time, so it plays even when the game's time scale is zero.
			tower.transform.localScale = Vector3.one * 0.01f;
			tower.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);

			onSpawnTower.Invoke ();
			return tower;
		}

		private void UpdatePreview ()
		{
			// Range Manager
			if (tower.GetComponent<TargetManager>() != null)
			{
				tower.GetComponent<TargetManager>().enabled = !isPreview;
			}
			UnitPreview.CheckIn(tower.transform, isPreview);
		}

		public Tower SellTower ()
		{
			// No tower on foundation
			if (!canSell || isPreview || tower == null)
			{
				return null;
			}

			// Destroy Tower
			Tower selling = tower;
			UI.Animations.pop.PopOut(tower.transform, 0.3f).OnComplete( () => { Destroy(selling.gameObject); } );
			// Sound FX
			gameSound.Play(sellSound, gameObject, 1);

			onSellTower.Invoke();
			tower = null;
			return selling;
		}

		public Tower CancelPreview ()
		{
			// If its not a preview do not cancel
			if (!isPreview)
			{
				return null;
			}

			isPreview = false;
			Tower preview = tower;
			UI.Animations.pop.PopOut(tower.transform, 0.3f).OnComplete( () => { Destroy(preview.gameObject); } ); 
			// Sound FX
			gameSound.Play(cancelSound, gameObject, 1);

			tower = null;
			return preview;
		}

		public void UpgradeTowerLevel ()
		{
			// Get Tower
			tower.UpgradeLevel();

			// Pop
			UI.Animations.feedback.PopScale(tower.transform, 0.3f, 1.2f, null,1, true);

			// FX after pop
			Delay.DelayCallTo(UpgradeFX, 0.26f, transform);

			// Event
			onUpgradeTower.Invoke();
		}

		private void UpgradeFX ()
		{
			// Sound FX
			gameSound.Play(upgradeSound, gameObject, 1);

			// VFX
			if (upgradeVFX != null)
			{
				Instantiate(upgradeVFX, transform.position + new Vector3(0,0.1f,0), Quaternion.identity);
			}
		}
	}
}
