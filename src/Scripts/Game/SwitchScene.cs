/*
 * Loads the Outro or Intro scene by name, replacing whatever scene is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;
using I2.Loc;


using LorvaTor;

public class SwitchScene : MonoBehaviour {

	public void SwitchOutro(){
		SceneManager.LoadScene("Outro");
	}

	public void SwitchIntro(){
		SceneManager.LoadScene("Intro");
	}

}
