/*
 * Settings control that shows the platform's social icon and label and switches GameSocial on and
 * off with a slider toggle. The starting slider position comes from the stored activation
 * preference. When the player turns it on, a one-shot listener waits for the sign-in result, and
 * on success it asks the SaveController to verify the save.
 */
using App;
using I2.Loc;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.UI;

public class GameSocialControls : MonoBehaviour
{
    [Header("Component")]
    public ToggleSlider toggle;
    public Localize text;
    public Image icon;

    [Header("Content")]
    public Sprite gameCenterIcon;
    public Sprite googlePlayIcon;
    
    [Inject(false)]private GameSocial gameSocial;
    [Inject(false)]private SaveController saveController;
 
    private void Awake()
    {
        // Runs in Awake, so the icon and label are set before Start. Android gets the Google Play
        // assets, and every other platform gets the Game Center ones.
        SetText();
    }

    private void Start()
    {
        // Must come before gameSocial is read below, since injection fills it in.
        Injector.Inject(this);
        
        float value = 0;
        
        if(gameSocial.activated)
        {
            value = 1;
        }
        
        toggle.slider.value = value;
        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    private void SetText()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            icon.sprite = googlePlayIcon;
            text.SetTerm("settings_googlePlay");
        }
        else
        {
            icon.sprite = gameCenterIcon;
            text.SetTerm("settings_gameCenter");
        }
    }

    public void OnValueChanged(float value)
    {
        // Any positive slider value counts as on.
        bool isON = value > 0 ? true : false;
        
        if(isON)
        {
            // Added only when turning on and removed after the first result, so it reacts to a
            // single sign-in attempt.
            gameSocial.onSignInResult.AddListener(OnSignInResult);
        }
        
        gameSocial.Activate(isON);
    }

    public void OnSignInResult(bool success)
    {
        if(success)
        {
            // Only a successful sign-in triggers save verification. A failure just removes the
            // listener.
            saveController.VerifySave();
        }
        
        gameSocial.onSignInResult.RemoveListener(OnSignInResult);
    }
}
