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
			[Inject(required: false)] public Scenes requiredArg;
			[Inject(optional = false)] public Scenes optional;
			[Inject(required = false)] public Scenes required;
			[Inject("main", true)] public Scenes named;
			[Inject] public SceneController controller;
		}

		[Fact]
		public void BoundManagersReachInjectFields()
		{
			var scenes = new GameObject("Main").AddComponent<Scenes>();
			Injector.Bind(scenes);
			var controller = new GameObject("Title").AddComponent<SceneController>();
			Engine.Step();
			Assert.Same(scenes, controller.scenes);
		}

		[Fact]
		public void BindingsByTypeAndNameAndAttributeForms()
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

			var allowNull = new System.Collections.Generic.Dictionary<string, bool>();
			foreach (var field in ReflectedType.Get(typeof(Forms)).fields)
				allowNull[field.fieldInfo.Name] = field.attribute.allowNull;
			Assert.False(allowNull["plain"]);
			Assert.True(allowNull["requiredArg"]);
			Assert.False(allowNull["optional"]);
			Assert.True(allowNull["required"]);

			Injector.Unbind<SceneController>();
			Injector.Unbind("main");
			Injector.Inject(forms);
			Assert.Null(forms.controller);
			Assert.Null(forms.named);
			Assert.Same(scenes, forms.plain);
		}
	}
}
