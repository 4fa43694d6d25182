/*
 * Covers popups and visibility on a booted game: ConfirmPopup answers, escape and overlay
 * handling, a delayed enable, Visibility show timing and the InformationPopup. Confirm shows a
 * confirm popup, captures it through the loaded callback, and runs 1.5 s so it is fully shown.
 * Popups unload half a second after they answer.
 */
using System;
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class PopupTests : EngineTest
	{
		Scenes scenes;

		public PopupTests()
		{
			Player.Game.Start();
			Engine.Run(1);
			scenes = Ui.Get<Scenes>();
		}

		ConfirmPopup Confirm(Action<bool> answer)
		{
			ConfirmPopup popup = null;
			ConfirmPopup.ShowConfirmPopup(scenes, (ok, p) => answer(ok), p => popup = p);
			Engine.Run(1.5f);
			return popup;
		}

		[Fact]
		public void ConfirmPopupHandsBackTheAnswerAndUnloadsAfterItsAnimation()
		{
			bool? answer = null;
			var popup = Confirm(ok => answer = ok);
			Assert.True(popup.visibility.isVisible);
			Assert.Equal(1f, popup.background.overlay.color.a);

			Ui.Tap(popup.greenButton);
			// The answer arrives at once, while the scene stays loaded until its closing time has
			// run.
			Assert.True(answer);
			Assert.True(scenes.HasInstance(ConfirmPopup.SCENE));
			Engine.Run(0.5f);
			Assert.False(scenes.HasInstance(ConfirmPopup.SCENE));
		}

		[Fact]
		public void EscapeAndRedButtonAnswerNo()
		{
			bool? answer = null;
			Confirm(ok => answer = ok).Escape();
			Assert.False(answer);
			Engine.Run(0.5f);
			answer = null;
			Ui.Tap(Confirm(ok => answer = ok).redButton);
			Assert.False(answer);
		}

		[Fact]
		public void OverlayClosesOnlyOnceShownAndGivesNoAnswer()
		{
			bool? answer = null;
			ConfirmPopup popup = null;
			ConfirmPopup.ShowConfirmPopup(scenes, (ok, p) => answer = ok, p => popup = p);
			Engine.Run(0.2f);
			// At 0.2 s the popup is still showing, so an overlay tap is ignored; once it is shown,
			// the overlay closes it with no answer.
			Ui.Tap(popup.background.overlay);
			Engine.Run(1f);
			Assert.True(popup.visibility.isVisible);

			Ui.Tap(popup.background.overlay);
			Engine.Run(0.5f);
			Assert.False(scenes.HasInstance(ConfirmPopup.SCENE));
			Assert.Null(answer);
		}

		[Fact]
		public void DelayedEnableIgnoresEarlyTaps()
		{
			bool? answer = null;
			var popup = Confirm(ok => answer = ok);
			// Taps during the one-second enable delay are ignored.
			popup.Enable(true, 1f);
			Ui.Tap(popup.greenButton);
			Assert.Null(answer);
			Engine.Run(1f);
			Ui.Tap(popup.greenButton);
			Assert.True(answer);
		}

		[Fact]
		public void HiddenVisibilityShowsAfterItsDelayOrAtOnce()
		{
			var visibility = Engine.AddRoot<Visibility>("Panel");
			Engine.Step();
			// ShowIn(0.5) keeps the panel off at 0.3 s and shows it by 0.6 s, while Instant(true)
			// shows it with no delay.
			visibility.Hide();
			visibility.ShowIn(0.5f);
			Engine.Run(0.3f);
			Assert.False(visibility.gameObject.activeSelf);
			Engine.Run(0.3f);
			Assert.True(visibility.isVisible && visibility.gameObject.activeSelf);

			visibility.Hide();
			visibility.Instant(true);
			Assert.True(visibility.gameObject.activeSelf);
		}

		[Fact]
		public void InformationPopupShowsItsTermsAndIgnoresTheOverlay()
		{
			InformationPopup done = null;
			InformationPopup.ShowSimpleLocalized(scenes, "callout_implement", "callout_missing_resources", null, p => done = p);
			Engine.Run(1f);
			var popup = (InformationPopup)scenes.GetLastLoaded().controller;
			Assert.Equal("Coming soon!", popup.title.GetComponent<Text>().text);

			// The overlay does not close an information popup; only ok does, and ok hands the
			// popup to the done callback.
			Ui.Tap(popup.background.overlay);
			Engine.Run(0.5f);
			Assert.True(scenes.HasInstance(InformationPopup.SCENE));

			Ui.Tap(popup.ok);
			Assert.Same(popup, done);
			Engine.Run(0.5f);
			Assert.False(scenes.HasInstance(InformationPopup.SCENE));
		}
	}
}
