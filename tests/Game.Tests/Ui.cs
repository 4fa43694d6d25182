using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Tests
{
	public static class Ui
	{
		public static Scenes LoadMain()
		{
			SceneManager.Register("Main", "Assets/Tests/Main.unity", () => Injector.Bind(Engine.AddRoot<Scenes>("Main")));
			SceneManager.LoadScene("Main");
			Engine.Step();
			return Object.FindObjectOfType<Scenes>();
		}

		public static GameObject Child(string name, Transform parent)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent);
			return go;
		}

		public static void Tap(Component target)
		{
			target.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData(null));
			Engine.Step();
		}
	}
}
