/*
 * Scene controller base that only adds an optionally injected GameData reference.
 */
using UnityEngine;
using UnityEngine.UI;

using App;
using LorvaTor;
using LorvaTor.Injection;

namespace UI
{
	public class BaseScene : SceneController
	{
		[Inject(false)] protected GameData gameData;
	}
}
