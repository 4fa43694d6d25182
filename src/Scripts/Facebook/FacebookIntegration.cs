/*
 * Calls FB.ActivateApp at startup and whenever the app resumes from pause, first running FB.Init
 * when FB.IsInitialized is false, in which case OnInitialized does the activation.
 */
using UnityEngine;
using Facebook.Unity;


//=============================================================================
public class FacebookIntegration : MonoBehaviour {
	private bool initializing = false;

	//-------------------------------------------------
	void Awake () {
		// для первой активации, дополнительно
		TryActivate ();
	}

	//-------------------------------------------------
	// для повторных активаций приложения
	void OnApplicationPause( bool pauseStatus ) {
		if ( !pauseStatus ) {
			TryActivate();
		}
	}

	//-------------------------------------------------
	void Initialize () {
		if ( FB.IsInitialized || initializing ) {
			return;
		}

		// initializing stays true from the Init call until OnInitialized clears it, so a resume in
		// between does not call Init a second time.
		initializing = true;
		FB.Init( OnInitialized );
	}

	//-------------------------------------------------
	void OnInitialized () {
		initializing = false;
		Debug.Log ( "Facebook initialized" );

		Activate ();
	}

	//-------------------------------------------------
	void TryActivate () {
		if ( FB.IsInitialized ) {
			Activate();
		} else {
			Initialize();
		}
	}

	//-------------------------------------------------
	void Activate () {
		FB.ActivateApp();
		Debug.Log ( "Facebook activated" );
	}
}
