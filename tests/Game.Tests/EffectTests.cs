/*
 * Tests of UI effects: a TooltipArea showing, hiding and replacing its tooltip, ResourceEffect
 * icons flying from one transform to another, ButtonEffects popping and shaking with sounds taken
 * from an injected GameSound, and a VfxRenderer shown again after fading out. Area builds a
 * tooltip prefab whose description is a localized Text and a TooltipArea using it with a given
 * localization key, then runs one frame. Most checks on destroyed objects compare with == null,
 * relying on Unity's equality for destroyed objects.
 */
using App;
using I2.Loc;
using LorvaTor.Injection;
using LorvaTor.UI;
using Sound;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class EffectTests : EngineTest
	{
		TooltipArea Area(string name, string description)
		{
			var prefab = Engine.AddPrefab<Tooltip>("Tooltip", t =>
			{
				t.gameObject.AddComponent<RectTransform>();
				t.description = Ui.Child("description", t.transform).AddComponent<Text>().gameObject.AddComponent<Localize>();
			});
			var area = Engine.AddRoot<TooltipArea>(name, a =>
			{
				a.description = description;
				a.prefab = prefab;
			});
			area.tooltip = null;
			Engine.Step();
			return area;
		}

		[Fact]
		public void TooltipAreaTogglesItsTooltip()
		{
			var area = Area("Area", "callout_implement");
			Ui.Tap(area.pointerListener);
			var tooltip = area.tooltip;
			Assert.True(tooltip.gameObject.activeSelf);
			// The key "callout_implement" localizes to this text.
			Assert.Equal("Coming soon!", tooltip.description.GetComponent<Text>().text);
			Assert.Same(area, TooltipArea.current);

			Ui.Tap(area.pointerListener);
			Engine.Run(0.5f);
			// The tooltip reference is still held, so Assert.Null would fail; Unity's == reports a
			// destroyed object as null.
			Assert.True(tooltip == null);
			Assert.Null(TooltipArea.current);
		}

		[Fact]
		public void TooltipHidesByItselfOnDragAndWhenReplaced()
		{
			var first = Area("First", "callout_implement");
			// With a show time of 1 second the tooltip hides itself; 1.5 seconds leaves room for
			// that.
			first.showTime = 1;
			first.Show();
			Engine.Run(1.5f);
			Assert.False(first.isVisible);
			Assert.True(first.tooltip == null);

			first.Show();
			// Starting a drag hides the tooltip.
			first.hideDragListener.OnBeginDrag(new PointerEventData(null));
			Engine.Run(0.5f);
			Assert.True(first.tooltip == null);

			first.Show();
			var shown = first.tooltip;
			var second = Area("Second", "callout_tower_unsellable");
			// Showing a second area destroys the first one's tooltip after a frame and makes the
			// second current.
			second.Show();
			Engine.Step();
			Assert.True(shown == null);
			Assert.Same(second, TooltipArea.current);
		}

		[Fact]
		public void TooltipWithoutDescriptionStaysHidden()
		{
			// An empty key leaves nothing to show, so a tap creates no tooltip.
			var area = Area("Area", "");
			Ui.Tap(area.pointerListener);
			Assert.False(area.isVisible);
			Assert.Null(area.tooltip);
		}

		[Fact]
		public void ResourceIconsFlyToTheirTargetThenTheEffectEnds()
		{
			var canvas = new GameObject("Canvas").transform;
			var from = Ui.Child("From", canvas).transform;
			var to = Ui.Child("To", canvas).transform;
			to.position = new Vector3(500, 900, 0);
			var prefab = Engine.AddPrefab<ResourceEffect>("Effect", e =>
			{
				e.icons = new ResourceIcons();
				e.itemPrefab = Ui.Child("item", e.transform).AddComponent<Image>();
			});
			int landed = 0, first = 0, complete = 0;
			// The canvas holds From and To; 13 children means the effect and its ten icons were
			// added, and only the two are left once it ends.
			var effect = ResourceEffect.Spawn(Store.Resource.soft, 30, from, to, prefab, canvas);
			// An item counts as landed only within 0.01 of To's position (500, 900).
			effect.onItemComplete.AddListener(i => { if (Mathf.Abs(i.transform.position.x - 500) + Mathf.Abs(i.transform.position.y - 900) < 0.01f) landed++; });
			effect.onFirstLanded.AddListener(i => first++);
			effect.onComplete.AddListener(() => complete++);
			Assert.Equal(13, canvas.childCount);
			Engine.Run(2f);
			Assert.Equal(10, landed);
			Assert.Equal(1, first);
			Assert.Equal(1, complete);
			Assert.True(effect == null);
			Assert.Equal(2, canvas.childCount);
		}

		[Fact]
		public void FloatingIconsWaitForEndFloat()
		{
			var canvas = new GameObject("Canvas").transform;
			var prefab = Engine.AddPrefab<ResourceEffect>("Effect", e =>
			{
				e.icons = new ResourceIcons();
				e.itemPrefab = Ui.Child("item", e.transform).AddComponent<Image>();
			});
			int landed = 0;
			// With these two extra arguments the icons float in place: none lands in 3 seconds,
			// and both land within 1.5 seconds of EndFloat.
			var effect = ResourceEffect.Spawn(Store.Resource.hard, 2, Ui.Child("From", canvas).transform, Ui.Child("To", canvas).transform, prefab, canvas, false, -1);
			effect.onItemComplete.AddListener(i => landed++);
			Engine.Run(3f);
			Assert.Equal(0, landed);
			effect.EndFloat();
			Engine.Run(1.5f);
			Assert.Equal(2, landed);
		}

		[Fact]
		public void ButtonEffectsPopAndPlayTheClickOrErrorSound()
		{
			var sound = Engine.AddRoot<GameSound>("Sound");
			sound.lib.buttonClickSound = new AudioClip();
			sound.lib.buttonErrorSound = new AudioClip();
			Injector.Bind(sound);
			var effects = Engine.AddRoot<ButtonEffects>("Play", b => b.button = b.gameObject.AddComponent<Button>());
			// With the button's own sounds cleared, a tap plays the click sound from the GameSound
			// library.
			effects.clickSound = effects.errorSound = null;
			Engine.Step();

			Ui.Tap(effects.button);
			Assert.Same(sound.lib.buttonClickSound, sound.uiSource.clip);
			// The tap shrinks the button, and it grows back to scale 1 within half a second.
			Assert.True(effects.transform.localScale.x < 1);
			Engine.Run(0.5f);
			Assert.Equal(1f, effects.transform.localScale.x, 3);

			effects.Error();
			Assert.Same(sound.lib.buttonErrorSound, sound.uiSource.clip);
			Engine.Step();
			// Error shakes the button sideways, and it returns to x = 0.
			Assert.NotEqual(0f, effects.transform.localPosition.x);
			Engine.Run(0.5f);
			Assert.Equal(0f, effects.transform.localPosition.x, 3);
		}

		[Fact]
		public void ButtonEffectsWithoutASoundServiceStillPop()
		{
			// With no sound service bound, the tap and Error must still run without throwing.
			Injector.Unbind<GameSound>();
			var effects = Engine.AddRoot<ButtonEffects>("Play", b => b.button = b.gameObject.AddComponent<Button>());
			Engine.Step();
			Ui.Tap(effects.button);
			Assert.True(effects.transform.localScale.x < 1);
			effects.Error();
		}

		[Fact]
		public void VfxShownAgainAfterItsFadeOutIsOpaque()
		{
			var vfx = Engine.AddRoot<VfxRenderer>("Vfx", v =>
			{
				v.vfx = new Vfx { prefab = Engine.AddPrefab<Image>("coins").gameObject };
				v.source = new GameObject("coinsScene").AddComponent<RenderScene>();
				v.source.gameObject.AddComponent<VfxSpawner>();
				// Shown for 0.5 seconds plus a 0.2-second fade, so after 1 second it is inactive;
				// shown again, it must start fully opaque, not at the faded alpha.
				v.duration = 0.5f;
				v.fadeOut = 0.2f;
			});
			Engine.Step();
			vfx.Show();
			Engine.Run(1f);
			Assert.False(vfx.gameObject.activeSelf);
			vfx.Show();
			Assert.Equal(1f, vfx.image.color.a);
		}
	}
}
