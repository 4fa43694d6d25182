/*
 * Builds the circle menu for a selected tower foundation: four loadout towers to build on an empty
 * foundation, or upgrade and sell for an existing tower. Show records the foundation in current,
 * fills and opens the menu, and listens for it hiding or clearing. OnCircleMenuHide then drops
 * those listeners, cancels any preview and resets current. Selecting a build item spawns a preview
 * tower tracked in currentPreview. A single range effect made in Start is moved and resized for
 * the tower in focus.
 */
using DG.Tweening;
using LorvaTor.Injection;
using Sound;
using UnityEngine;
using UnityEngine.UI;
using UI;

namespace App
{
	public class TowerMenu : MonoBehaviour
	{
		public CircleMenu circleMenu;
		public Sprite iconSell;
		public Sprite iconUpgrade;

		[Header("VFX")]
		public RangeVFX rangeVFXPrefab;
		public UI.Vfx selectVFX;

		[Header("Audio")]
		public AudioClip selectSellSound;

		[Inject(false)]
		Hud hud;

		[Inject(false)]
		Gameplay gameplay;

		[Inject(false)]
		Loadout loadout;

		[Inject(false)]
		GameSound gameSound;

		[Inject(false)]
		Workshop workshop;

		RangeVFX rangeVFX;

		Vector2 viewportEdgeAutoCenter = new Vector2(.15f, .17f);

		TowerFoundation current; // the current selected tower foundation upon which the circle menu is active

		TowerFoundation currentPreview; // the tower foundation where the preview tower is shown

		void Start()
		{
			Injector.Inject(this);
			rangeVFX = Instantiate(rangeVFXPrefab);
			HideRangeVFX();
		}

		public void Show(TowerFoundation towerFoundation)
		{
			// Selecting the foundation that is already open does nothing, so the menu and camera
			// are not rebuilt.
			if (current == towerFoundation)
			{
				return;
			}

			HideRangeVFX();

			circleMenu.Clear();

			current = towerFoundation;

			if (towerFoundation.tower == null)
			{
				NewTowerMenu();
			}
			else
			{
				ActiveTowerMenu();
			}

			circleMenu.Show(towerFoundation.transform);
			circleMenu.onHide.AddListener(OnCircleMenuHide);
			circleMenu.onClear.AddListener(OnCircleMenuHide);

			gameplay.gameCamera.CenterOnEdges(towerFoundation.transform, viewportEdgeAutoCenter);

			selectVFX.Spawn(towerFoundation.transform.position, towerFoundation.transform.parent, Quaternion.identity);
		}

		void OnCircleMenuHide()
		{
			circleMenu.onHide.RemoveListener(OnCircleMenuHide);
			circleMenu.onClear.RemoveListener(OnCircleMenuHide);
			if (currentPreview != null)
			{
				currentPreview.CancelPreview();
			}
			HideRangeVFX();
			current = null;
		}

		void NewTowerMenu()
		{
			hud.unitInfo.Hide();

			int i;
			CircleItem ci;

			// There are always four slots; an empty loadout slot still gets a blank item, which
			// keeps later towers in their positions.
			for (i = 0; i < 4; ++i)
			{
				// tower is declared inside the loop, so each item's callbacks capture their own
				// tower, while current is read only when they run.
				var tower = loadout.towers[i];
				if (tower == null)
				{
					ci = hud.circleMenu.AddItem(null, null, null);
					continue;
				}

				var unitState = workshop.UpdateState(tower);

				if (loadout.forceAvailable)
				{
					unitState = unitState.GetUnlocked();
				}

				ci = hud.circleMenu.AddItem(tower.icon, confirmedItem =>
				{
					if (!gameplay.SpawnTower(current, tower))
					{
						currentPreview = null;
						hud.callout.Show(TextCallout.Type.missing_resources, confirmedItem.transform);
					}
					circleMenu.Hide();
					hud.unitInfo.Hide();
				}, selectedItem =>
				{
					// Any earlier preview is cancelled first, so at most one foundation holds a
					// preview before the new tower is spawned on current.
					if (currentPreview != null)
					{
						currentPreview.CancelPreview();
					}

					currentPreview = current;
					current.SpawnTower(tower, true);
					var newTower = current.tower;

					gameplay.SetTowerBonuses(newTower);

					ShowRangeVFX(newTower);

					gameplay.gameCamera.CenterOnEdges(newTower.transform, viewportEdgeAutoCenter);

					try
					{
						hud.unitInfo.Show(newTower.transform);
					}
					catch
					{
					}
				});

				if (unitState.IsLocked())
				{
					ci.SetDisabled(true);
				}
				else
				{
					ci.SetPrice(tower.price);
				}
			}
		}

		void ActiveTowerMenu()
		{
			if (current == null) // Testing
			{
				return;
			}
			// Create menu for existing tower
			var tower = current.tower;
			try
			{
				hud.unitInfo.Show(tower.transform);
			}
			catch
			{
			}

			ShowRangeVFX(tower);

			// Upgrade is offered only while the tower allows it and its level is below the
			// difficulty's maxTowerLevel.
			if (tower.CanUpgradeLevel() && tower.level < gameplay.difficultyParameters.maxTowerLevel)
			{
				var ci = circleMenu.AddItem(iconUpgrade,
					confirmedItem =>
					{

						if (!gameplay.UpgradeTowerLevel(current))
						{
							hud.callout.Show(TextCallout.Type.missing_resources, confirmedItem.transform);
						}
						else
						{
							ShowRangeVFX(tower);
							hud.unitInfo.UpgradeConfirmed();
						}

						circleMenu.Hide();
					},
					selectedItem =>
					{
						// The preview returned by ShowUpgrade supplies the next-level range, which
						// is drawn at the existing tower's position.
						var newTower = hud.unitInfo.ShowUpgrade().GetComponent<Tower>();
						ShowRangeVFX(newTower, tower.transform);
					});
				ci.SetPrice(gameplay.GetLevelUpgradePrice(tower));
			}

			if (current.canSell)
			{
				var ciSell = circleMenu.AddItem(iconSell,
					confirmedItem =>
					{
						if (!gameplay.SellTower(current))
						{
							hud.callout.Show(TextCallout.Type.tower_unsellable, confirmedItem.transform);
						}
						HideRangeVFX();
						circleMenu.Hide();
					},
					selectedItem =>
					{
						gameSound.Play(selectSellSound, gameObject);
						// Moves the unit panel back down from its raised upgrade position.
						hud.unitInfo.HideUpgrade();
					});
				ciSell.SetPrice(gameplay.GetSellPrice(tower), true);
			}
		}

		void HideRangeVFX()
		{
			rangeVFX.gameObject.SetActive(false);
		}

		void ShowRangeVFX(Tower tower, Transform from = null)
		{
			if (tower == null)
			{
				return;
			}

			rangeVFX.gameObject.SetActive(true);

			if (from == null)
			{
				from = tower.transform;
			}
			rangeVFX.transform.position = from.position + new Vector3(0, 0.1f, 0f);
			// SetSize takes a diameter, so a range of 5 gives 10; the effect sits 0.1 units above
			// its origin.
			rangeVFX.SetSize(tower.attack.GetRange() * 2);
		}
	}
}
