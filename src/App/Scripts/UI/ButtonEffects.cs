/*
 * Gives a Button click and error feedback. Start injects the sound service, finds the button on
 * this object or a child, and fills missing clips from the sound library when allowed. It also
 * records the base scale and, with autoBind, routes clicks to Ok. Ok pops the RectTransform and
 * plays the click clip, while Error plays a feedback animation and the error clip. Animations run
 * only while the object is active.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI
{
  public class ButtonEffects : MonoBehaviour
  {
    [HideInInspector]
    public float scale = -1;
    public Button button;
    [Tooltip("Will it bind button events automatically, false = manage externally")]
    public bool autoBind = true;

    [Header("Audio")]
    public bool playSounds = true;
    public bool useLibrarySounds = true;
    public ButtonType type;

    [Tooltip("Optional: Will use GameSounds.buttonClickSound by default")]
    public AudioClip clickSound;

    [Tooltip("Optional: Will use GameSounds.buttonErrorSound by default")]
    public AudioClip errorSound;

    // private
    [LorvaTor.Injection.Inject(false)]
    private Sound.GameSound sound;

    public virtual void Start()
    {
      LorvaTor.Injection.Injector.Inject(this);

      if (button == null)
      {
        button = GetComponent<Button>();
      }

      if (button == null)
      {
        button = GetComponentInChildren<Button>();
      }

      if (sound != null && useLibrarySounds)
      {
        if (clickSound == null)
        {
          clickSound = sound.lib.buttonClickSound;
        }

        if (errorSound == null)
        {
          errorSound = sound.lib.buttonErrorSound;
        }
      }

      // Assume the base scale for this asset bundle
      if (scale <= 0)
      {
        scale = transform.localScale.x;
      }

      if (autoBind && button != null)
      {
        button.onClick.AddListener(OnClick);
      }
    }

    private void OnClick()
    {
      Ok();
    }

    public void Error()
    {
      if (gameObject.activeSelf)
      {
        Animations.feedback.Error(transform);
      }

      if (playSounds && sound != null)
      {
        sound.PlayUI(errorSound, 1);
      }
    }

    public void Ok()
    {
      if (gameObject.activeSelf)
      {
        // This stops earlier tweens on the transform, so a repeated click restarts the pop instead
        // of stacking it.
        GetComponent<RectTransform>().DOKill();
        Animations.pop.PopDown(GetComponent<RectTransform>(), 10, .3f);
      }

      if (playSounds && sound != null)
      {
        sound.PlayUI(clickSound, 1);
      }
    }
  }
}
