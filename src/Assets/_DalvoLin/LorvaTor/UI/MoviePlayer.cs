/*
 * Plays one animated movie. Play activates the object, fades the foreground cover out, fires the
 * animator's Play trigger and starts the optional audio clip. Hide fades the cover back in and
 * tweens the audio volume to zero. When that tween ends, the object is deactivated and
 * onHideComplete is raised. The hiding flag makes repeated Hide calls do nothing until that end
 * point.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using LorvaTor;
using LorvaTor.UI;
using LorvaTor.Injection;
using Sound;

namespace UI
{
    [RequireComponent(typeof(Animator), typeof(AudioSource))]
    public class MoviePlayer : MonoBehaviour
    {
        [Header("Layout")]
        public Animator animator;
        public Image foreground;
        public PointerListener overlayButton;

        [Header("Audio")]
        public AudioClip audioClip;
        public AudioSource source;
        [Inject(false)] GameSound gameSound;

        bool hiding;

        [Header("Event")]
        public UnityEvent onHideComplete = new UnityEvent();

        private void Awake()
        {
            // The object starts inactive and the foreground starts enabled, so the movie stays
            // hidden behind its cover until Play runs.
            gameObject.SetActive(false);

            if (overlayButton != null)
                overlayButton.onClick.AddListener(Hide);

            foreground.gameObject.SetActive(true);
        }

        private void Start()
        {
            Injector.Inject(this);
        }

        public void Play()
        {
            // Start may not have run yet when Play is called, because the object is inactive until
            // the next line. Injecting here makes sure gameSound is set before it is used.
            Injector.Inject(this);

            gameObject.SetActive(true);

            foreground.DOFade(0, 0.5f);
            Trigger("Play");

            if (audioClip != null)
            {
                gameSound.Play(audioClip, null, 1, source);
            }
        }

        public void Hide()
        {
            if (hiding) return;

            float duration = 0.5f;
            hiding = true;

            foreground.DOKill();
            foreground.DOFade(1, duration);

            // The volume tween lasts 0.2 s longer than the fade and ignores time scale. Its
            // completion is what finishes the hide, so OnHideComplete runs even while the game is
            // paused.
            DOTween.To(() => source.volume, x => source.volume = x, 0, duration + 0.2f).SetUpdate(true).OnComplete(OnHideComplete);
        }

        public void OnHideComplete()
        {
            gameObject.SetActive(false);
            hiding = false;
            onHideComplete.Invoke();
        }

        void Trigger(string trigger)
        {
            animator.SetTrigger(Animator.StringToHash(trigger));
        }
    }
}
