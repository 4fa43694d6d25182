/*
 * Scene that shows an intro or outro movie over a fading background. Show pushes the scene, and
 * SetMovie stores the movie and starts showing the scene. ShowTransition fades the music out and
 * the background in, and OnShowComplete then plays the movie. When the movie finishes hiding,
 * OnMovieComplete raises onMovieHiding and hides the scene. HideTransition restores the saved
 * music volume and fades the background out before onHideComplete fires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using Sound;

namespace UI
{
    public class StoryPlayer : SceneController
    {
        public static string SCENE = "Story";
        [Header("Debugging")]
        public bool test;
        public MoviePlayer testMovie;

        [Header("Layout")]
        public Image background;

        [Header("Movies")]
        public MoviePlayer intro;
        public MoviePlayer outro;

        [ReadOnly] MoviePlayer currentMovie;
        float originalMusicVolume;

        public UnityEvent onMovieHiding = new UnityEvent();
        public UnityEvent onHideComplete = new UnityEvent();

        [Inject(false)] GameSound gameSound;

        public static void Show(Scenes scenes, StoryType type = StoryType.INTRO, UnityAction onHide = null)
        {
            scenes.Push(SCENE, (result) =>
            {
                var self = result.controller as StoryPlayer;
                // Any type other than INTRO selects the outro movie.
                self.SetMovie(type == StoryType.INTRO ? self.intro : self.outro);

                if (onHide != null)
                    self.onMovieHiding.AddListener(onHide);
            });
        }

        protected override void Awake()
        {
            base.Awake();

            currentMovie = null;

            // The scene does not show itself on start. It waits for SetMovie to call Show.
            visibility.showOnStart = false;

            visibility.SetTransitions(ShowTransition, HideTransition);

            visibility.onShow += OnShow;
            visibility.onShowComplete += OnShowComplete;

            background.color = new Color(255, 255, 255, 0);
        }

        public void SetMovie(MoviePlayer movie)
        {
            // A missing movie or animator returns early, so the scene is never shown and never
            // hides itself.
            if (movie == null || movie.animator == null)
                return;

            currentMovie = movie;

            visibility.Show();
        }

        void StartMovie()
        {
            currentMovie.Play();
            // The scene starts hiding only when the movie's own hide has finished.
            currentMovie.onHideComplete.AddListener(OnMovieComplete);
        }

        void HideCurrentMovie()
        {
            if (currentMovie != null)
                currentMovie.Hide();
        }
        
        void OnMovieComplete()
        {
            onMovieHiding.Invoke();
            visibility.Hide();
        }

        protected virtual void ShowTransition(Action onComplete)
        {
            float duration = 0.7f;

            // HideTransition restores this saved volume, so the show transition has to run before
            // the hide transition.
            originalMusicVolume = gameSound.musicSource.volume;

            // SetUpdate(true) lets the music fade run while the time scale is zero.
            DOTween.To(() => gameSound.musicSource.volume, x => gameSound.musicSource.volume = x, 0, duration).SetUpdate(true);
            background.gameObject.SetActive(true);
            background.DOFade(1, duration).OnComplete(()=> { onComplete(); });
           
        }

        protected virtual void OnShow()
        {

        }

        protected virtual void OnShowComplete()
        {
            if (currentMovie != null)
            {
                StartMovie();
            }
        }

        protected virtual void HideTransition(Action onComplete)
        {
            float duration = 0.7f;

            DOTween.To(() => gameSound.musicSource.volume, x => gameSound.musicSource.volume = x, originalMusicVolume, duration).SetUpdate(true);
            background.DOKill();
            background.DOFade(0, 0.7f).OnComplete(() => { onComplete(); });
        }
        
        /// <summary>
        /// Listeners on this scene's onHideComplete run before the base class finishes the hide.
        /// </summary>
        protected override void OnHideComplete()
        {
            onHideComplete.Invoke();
            base.OnHideComplete();
        }
    }
}
