/*
 * Turns the workshop's unit prefabs and the gameplay scene into playable pieces. RegisterTowers
 * makes the arrow, cannonball and beam prefabs and keeps them in static fields. AddUnit later
 * hands those prefabs to each unit's attack ability, so RegisterTowers must run first or the
 * abilities get nulls. Unit<T> gives every hero and tower the same frame of range finder, turret
 * and cannon. The HUD builders wire menus and stat rows from generated prefabs, and
 * BuildLevelWorld adds touch targets and the camera rig to a loaded level. Each `App.Stat` pairs a
 * base value with a stat type such as damage, range or fireRate.
 */
using System.Collections.Generic;
using App;
using I2.Loc;
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class SceneList
	{
		/// <summary>
		/// These names go on the sell and upgrade icon sprites; Named copies an icon's sprite name
		/// onto its circle item, so the items end up named "sell" and "upgrade".
		/// </summary>
		public const string ICON_SELL = "sell", ICON_UPGRADE = "upgrade";

		/// <summary>
		/// Shared by RegisterTowers, which fills them, and AddUnit, which passes them to the attack
		/// abilities.
		/// </summary>
		static Projectile arrow, ball;
		static Beam beam;

		// What the towers fire (archer arrows poison, cannon balls hit hard, the beam stuns and burns); enemies can be stunned
		static void RegisterTowers()
		{
			// The speed argument becomes Projectile.speed on the prefab, so arrows fly at 14 and
			// cannonballs at 9.
			arrow = ProjectilePrefab("arrow", 14);
			ball = ProjectilePrefab("cannonball", 9);
			beam = Engine.AddPrefab<Transform>("beam", t => t.gameObject.AddComponent<Beam>()).GetComponent<Beam>();
			// Each listed enemy prefab must already carry an Enemy component, because the Animator
			// is stored on it.
			foreach (var enemy in new[] { candy, gummy })
			{
				var unit = enemy.prefab.GetComponent<Enemy>();
				unit.animator = unit.gameObject.AddComponent<Animator>();
			}
		}

		// Joins a workshop unit's prefab to its behaviour in play
		static partial void AddUnit(UnitType unit)
		{
			Cannon cannon;
			// A hero takes this branch and returns early; every other unit goes on as a tower, and
			// the TowerType cast below depends on that.
			if (unit is HeroType)
			{
				// The hero sees 3.5 units and its cannon fires once per second.
				var hero = Unit<Hero>(unit, 3.5f, 1, out cannon);
				hero.type = (HeroType)unit;
				hero.targetManager = hero.GetComponent<TargetManager>();
				// Touchable goes on the hero's first child rather than on its root.
				hero.transform.GetChild(0).gameObject.AddComponent<Touchable>();
				var sword = hero.gameObject.AddComponent<StunBeamAbility>();
				sword.cannon = cannon;
				sword.beamPrefab = beam;
				// The sword reaches 1.6 units, hits for 12 and stuns for 1.5 seconds; the stun
				// stat has no stat type linked to it.
				sword.range = new App.Stat(1.6f, range);
				sword.damage = new App.Stat(12, damage);
				sword.stunDuration = new App.Stat(1.5f);
				hero.attack = sword;
				return;
			}

			// Every tower sees 4 units. The archer fires 1.2 shots per second and every other
			// tower fires 0.5.
			var tower = Unit<Tower>(unit, 4, unit.id == "archer" ? 1.2f : 0.5f, out cannon);
			tower.type = (TowerType)unit;
			tower.targetManager = tower.GetComponent<TargetManager>();
			tower.targetFollower = tower.gameObject.AddComponent<TargetFollower>();
			// The follower is the cannon output's parent, which is the Turret made in Unit, so the
			// whole turret turns toward its target.
			tower.targetFollower.follower = cannon.output.parent;
			// The beam tower reaches 3.5 and hits for 8. Unlike the hero's sword it sets no stun
			// duration.
			if (unit.id == "beam")
			{
				var laser = tower.gameObject.AddComponent<StunBeamAbility>();
				laser.cannon = cannon;
				laser.beamPrefab = beam;
				laser.range = new App.Stat(3.5f, range);
				laser.damage = new App.Stat(8, damage);
				tower.attack = laser;
				return;
			}
			// Any id other than "archer" takes the cannon values: cannonball, range 3.5, damage
			// 16, no damage over time. The archer gets arrow, 4.5, 5 and 6.
			var shot = tower.gameObject.AddComponent<ArcherCannonAbility>();
			shot.cannon = cannon;
			shot.projectilePrefab = unit.id == "archer" ? arrow : ball;
			shot.range = new App.Stat(unit.id == "archer" ? 4.5f : 3.5f, range);
			shot.damage = new App.Stat(unit.id == "archer" ? 5 : 16, damage);
			shot.dotDamage = new App.Stat(unit.id == "archer" ? 6 : 0);
			tower.attack = shot;
		}

		// A unit on its workshop prefab: a model to see and touch, a range to find targets, a turret with a cannon
		static T Unit<T>(UnitType type, float sight, float shotsPerSecond, out Cannon cannon) where T : Component
		{
			// All components go onto the prefab's own game object, so every instance made from
			// this prefab carries them.
			var go = type.prefab.gameObject;
			var unit = go.AddComponent<T>();
			Child<Renderer>("Model", go.transform);
			var manager = go.AddComponent<TargetManager>();
			manager.rangeCollider = go.AddComponent<SphereCollider>();
			// One value sets two radii, the TargetManager's and its sphere collider's. For a tower
			// both become 4.
			manager.radius = manager.rangeCollider.radius = sight;
			var turret = Child<Transform>("Turret", go.transform);
			// Output sits 0.5 up and 0.5 forward of a turret that is itself 1 up, which puts the
			// muzzle at (0, 1.5, 0.5) when nothing is rotated or scaled.
			turret.localPosition = new Vector3(0, 1, 0);
			cannon = go.AddComponent<Cannon>();
			cannon.output = Child<Transform>("Output", turret);
			cannon.output.localPosition = new Vector3(0, 0.5f, 0.5f);
			// The fire rate is bound to the fireRate stat type, so it can be shown and changed
			// like the other stats.
			cannon.speed = new App.Stat(shotsPerSecond, fireRate);
			return unit;
		}

		/// <summary>
		/// Builds the named prefab with a Projectile set to the given speed and returns that
		/// component.
		/// </summary>
		static Projectile ProjectilePrefab(string name, float speed)
		{
			return Engine.AddPrefab<Transform>(name, t => t.gameObject.AddComponent<Projectile>().speed = speed).GetComponent<Projectile>();
		}

		// Gameplay HUD: tower menu with its circle menu, unit info, hero menu and the touches on the level
		static void BuildTowerHud(Hud hud)
		{
			var towerMenu = Child<TowerMenu>("TowerMenu", hud.transform);
			// These sprites carry only a name; Named later reads that name back from a circle
			// item's icon.
			towerMenu.iconSell = new Sprite { name = ICON_SELL };
			towerMenu.iconUpgrade = new Sprite { name = ICON_UPGRADE };
			towerMenu.selectSellSound = new AudioClip { name = "select_sell" };
			towerMenu.selectVFX = new Vfx();
			towerMenu.rangeVFXPrefab = Engine.AddPrefab<RangeVFX>("RangeVFX");
			towerMenu.circleMenu = Child<CanvasGroup>("CircleMenu", towerMenu.transform).gameObject.AddComponent<CircleMenu>();
			towerMenu.circleMenu.circleItemPrefab = CircleItemPrefab();
			towerMenu.circleMenu.towerMenuPopSound = new AudioClip { name = "tower_menu_pop" };
			// The HUD and the tower menu hold the same CircleMenu instance.
			hud.circleMenu = towerMenu.circleMenu;

			hud.unitInfo = Child<CanvasGroup>("UnitInfo", hud.transform).gameObject.AddComponent<UnitInfo>();
			// Adding a RectTransform replaces the plain Transform, so UI layout applies to the
			// panel.
			hud.unitInfo.gameObject.AddComponent<RectTransform>();
			hud.unitInfo.icon = Child<Image>("Icon", hud.unitInfo.transform);
			hud.unitInfo.bg = Child<Image>("Background", hud.unitInfo.transform);
			hud.unitInfo.stats = Child<UnitStats>("Stats", hud.unitInfo.transform);
			hud.unitInfo.stats.gameObject.AddComponent<GridLayoutGroup>();
			hud.unitInfo.stats.itemPrefab = StatItemPrefab();
			// The stats panel lists damage first and armor last.
			hud.unitInfo.stats.order = new List<StatType> { damage, range, fireRate, health, armor };

			hud.heroMenu = Child<HeroMenu>("HeroMenu", hud.transform);
			Label(Child(hud.heroMenu, "Hint"), "hero_teleport");
			// The hero menu starts hidden.
			hud.heroMenu.gameObject.SetActive(false);

			hud.interactivity = Child<Interactivity>("Interactivity", hud.transform);
			// Interactivity receives both menus and the overlay prefab for foundations.
			hud.interactivity.towerMenu = towerMenu;
			hud.interactivity.heroMenu = hud.heroMenu;
			hud.interactivity.overlayPrefab = Engine.AddPrefab<TowerFoundationOverlay>("Overlay", o =>
			{
				o.rankIcon = o.gameObject.AddComponent<Image>();
				// Three rank sprites, named rank_1 to rank_3.
				o.rankSprites = new[] { new Sprite { name = "rank_1" }, new Sprite { name = "rank_2" }, new Sprite { name = "rank_3" } };
			});
		}

		static CircleItem CircleItemPrefab()
		{
			return Engine.AddPrefab<CircleItem>("CircleItem", item =>
			{
				item.gameObject.AddComponent<RectTransform>();
				// Named renames this item from its icon at Start.
				item.gameObject.AddComponent<Named>();
				item.button = item.gameObject.AddComponent<Button>();
				item.buttonEffects = item.gameObject.AddComponent<ButtonEffects>();
				item.buttonEffects.button = item.button;
				item.box = item.gameObject.AddComponent<Image>();
				item.icon = Child<Image>("Icon", item.transform);
				item.check = Child<Image>("Check", item.transform);
				item.check.sprite = new Sprite { name = "check" };
				item.priceCounter = Child<ResourceCounter>("Price", item.transform);
				// The price counter writes through a Text component on its own object.
				item.priceCounter.counter = item.priceCounter.gameObject.AddComponent<Text>();
			});
		}

		static GameplayStatsBoxItem StatItemPrefab()
		{
			return Engine.AddPrefab<Transform>("Stat", t =>
			{
				var item = t.gameObject.AddComponent<GameplayStatsBoxItem>();
				item.icon = Child<Image>("Icon", item.transform);
				// The Title label gets no key; its text is set elsewhere.
				item.title = Label(Child(item, "Title"), null);
				item.text = Child<Text>("Value", item.transform);
				item.previewText = Child<Text>("Preview", item.transform);
				item.previewText.gameObject.AddComponent<CanvasGroup>();
			}).GetComponent<GameplayStatsBoxItem>();
		}

		// The level's camera rig within its bounds, touchable foundations and ground spots on the lanes' nodes
		static void BuildLevelWorld(Transform level, Vector3[][] lanes)
		{
			// Iterating a Transform yields only its direct children, so foundations nested deeper
			// in the level get no Touchable.
			foreach (Transform child in level)
				if (child.GetComponent<TowerFoundation>() != null)
					child.gameObject.AddComponent<Touchable>();
			var ground = Child<Touchable>("Ground", level);
			// The counter runs across all lanes without restarting. Two lanes of three nodes give
			// Spot1 to Spot6, with the first lane's nodes numbered first.
			int spot = 0;
			foreach (var lane in lanes)
				foreach (var node in lane)
					Child<Touchable>("Spot" + ++spot, ground.transform).transform.position = node;

			var bounds = Child<BoxCollider>("Bounds", level);
			// The bounds box is 24 by 1 by 24, and CameraMovement gets it as the level's limits.
			bounds.size = new Vector3(24, 1, 24);
			var rig = Child<Transform>("GameCamera", level);
			var camera = Child<Camera>("Camera", rig);
			// The camera sits 20 up and 16 behind the rig, turned half round and pitched down 50
			// degrees. atan(20/16) is about 51 degrees, so it looks close to the rig's origin.
			camera.transform.localPosition = new Vector3(0, 20, 16);
			camera.transform.localRotation = Quaternion.Euler(50, 180, 0);
			var zoom = rig.gameObject.AddComponent<CameraZoom>();
			// Zoom and movement drive the same camera; gestures feed both, and movement also knows
			// the zoom.
			zoom.target = camera;
			var movement = rig.gameObject.AddComponent<CameraMovement>();
			movement.target = camera;
			movement.cameraZoom = zoom;
			movement.levelBounds = bounds;
			var gestures = rig.gameObject.AddComponent<CameraGestures>();
			gestures.cameraZoom = zoom;
			gestures.cameraMovement = movement;
			rig.gameObject.AddComponent<GameCamera>();
		}

		// Gives a menu item the name of its icon so a typed path can reach it (the screen would be touched where it shows)
		class Named : MonoBehaviour
		{
			/// <summary>
			/// It runs at Start, after the prefab has been instantiated, and reads the state the
			/// item has then. An empty item takes its sibling index, so the third child becomes
			/// "Empty2"; any other item takes its icon sprite's name.
			/// </summary>
			void Start()
			{
				var item = GetComponent<CircleItem>();
				name = item.isEmpty ? "Empty" + transform.GetSiblingIndex() : item.icon.sprite.name;
			}
		}
	}
}
