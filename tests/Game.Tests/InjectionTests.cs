/*
 * Checks the injector. A bound Scenes reaches a new SceneController's field once the engine steps.
 * The Forms holder's fields show injection by type, by name and by an explicit bind type, and
 * after unbinding, those fields come back null on the next Inject.
 */
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class InjectionTests : EngineTest
	{
		class Forms
		{
			[Inject] public Scenes plain;
			[Inject("main", true)] public Scenes named;
			[Inject] public SceneController controller;
		}

		[Fact]
		public void BoundManagersReachInjectFields()
		{
			var scenes = new GameObject("Main").AddComponent<Scenes>();
			Injector.Bind(scenes);
			var controller = new GameObject("Title").AddComponent<SceneController>();
			// One engine step is needed before the controller's scenes field is set.
			Engine.Step();
			Assert.Same(scenes, controller.scenes);
		}

		[Fact]
		public void BindingsByTypeAndName()
		{
			var scenes = new GameObject("Main").AddComponent<Scenes>();
			var other = new GameObject("Other").AddComponent<Scenes>();
			var hub = new GameObject("Hub").AddComponent<SceneController>();
			Injector.Bind(scenes);
			Injector.Bind(other, "main");
			Injector.Bind<SceneController>(hub);
			var forms = new Forms();
			Injector.Inject(forms);
			Assert.Same(scenes, forms.plain);
			Assert.Same(other, forms.named);
			Assert.Same(hub, forms.controller);

			// Unbinding by type and by name clears only those fields; the plain Scenes binding
			// remains.
			Injector.Unbind<SceneController>();
			Injector.Unbind("main");
			Injector.Inject(forms);
			Assert.Null(forms.controller);
			Assert.Null(forms.named);
			Assert.Same(scenes, forms.plain);
		}
	}
}
