/*
 * Drives one level-select button: its lock, difficulty icon, up to three stars, star counter,
 * crown and light-rays effect, each set either instantly or through DOTween timelines. Awake puts
 * everything in a hidden, non-interactable state, and callers then use SetLock, ShowLockIcon,
 * ShowStars, ShowDifficulty and SetStarCounter. The fields currentLock, currentDifficulty and
 * currentStars carry state between calls: SetLock(false) re-applies the stored difficulty, and
 * ShowStars animates only stars above the stored count. Animated steps are placed at fixed offsets
 * with InsertCallback, and completion is reported through optional UnityAction callbacks so
 * callers can chain one step after another. The injected sound may be null, and every clip play
 * checks for it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UI;
using LorvaTor;
using LorvaTor.UI;
using Sound;
using UnityEngine.Events;
using LorvaTor.Injection;

/// <summary>
/// Needs image, button, lockGroup and starImages assigned, because Awake and the lock and star code
/// use them without null checks.
/// </summary>
public class LevelSelectButton : MonoBehaviour
{
    /// <summary>
    /// Filled by Injector.Inject in Start, so it is still null during Awake.
    /// </summary>
    [Inject(false)] private GameSound sound;

    [Header("Icons")]
    public Image image;
    public Sprite iconLocked;
    public Sprite iconEasy;
    public Sprite iconNormal;
    public Sprite iconHard;
    public Sprite iconStarOn;
    public Sprite iconStarOff;
    /// <summary>
    /// SetDifficulty shows the normal sprite for 1, the hard sprite for 2, and the easy sprite for
    /// any other value, 0 included.
    /// </summary>
    [ReadOnly, Tooltip("0-easy, 1-medium, 2-hard")] public int currentDifficulty;
    /// <summary>
    /// Number of stars already shown; ShowStars animates only the indices from this count upward,
    /// then overwrites it.
    /// </summary>
    [ReadOnly] public int currentStars;
    [ReadOnly] public bool currentLock;

    [Header("Layout")]
    public Button button;
    public RawImage vfxRendererImage;
    public CanvasGroup vfxRays;
    public Text starCounter;
    public CanvasGroup starCounterHolder;
    public ColorTweaks crown;

    [Header("Lock")]
    public GameObject lockGroup;
    public Image lockImage;
    public Image lockShadow;
    [ReadOnly] public bool lockIconVisible;

    [Header("Level")]
    public int MAXSTARS = 3;
    public Image[] starImages = new Image[3];

    [Header("Audio")]
    [Tooltip("Used when the stars pop on")] public AudioClip[] newStarClips;
    [Tooltip("Used when the icon pops to the new difficulty")] public AudioClip newDifficultyClip;
    [Tooltip("Used when the icon eats the stars before showing a new difficulty new level")] public AudioClip[] newDifficultyEatClip;
    [Tooltip("Used when the crown appears")] public AudioClip newCrownClip;
    [Tooltip("Used when the icon Unlocks for the first time")] public AudioClip newUnlockClip;
    [Tooltip("Used when the icon Unlocks for the first time")] public AudioClip pinFallClip;

    /// <summary>
    /// Holds the latest lock or difficulty timeline; both AnimateLock and animated ShowDifficulty
    /// assign to it.
    /// </summary>
    private Sequence sequenceUnlock;
    private Sequence sequenceStar;
    private Sequence sequenceRays;
    private Sequence sequenceHighlight;
    /// <summary>
    /// Pending auto-hide of the star counter, kept so a newer call can cancel it and restart the
    /// one-second wait.
    /// </summary>
    private Delay starCounterDelay;
    /// <summary>
    /// Resting scale of the difficulty icon; every icon tween returns to it.
    /// </summary>
    private Vector2 originalScale;

    [Header("Rays")]
    public float raysScaleStart = 0.8f;
    public float raysScaleGoTo = 1.0f;

    public UnityEvent onClick = new UnityEvent();

    private void Awake()
    {
        button.onClick.AddListener(OnButtonClick);
        button.interactable = false;
        // Gives (0.5, 0.5), so the icon's resting scale is half size on both axes.
        originalScale = Vector3.one * 0.5f;

        if(crown != null)crown.gameObject.SetActive(false);

        lockGroup.gameObject.SetActive(false);
        lockIconVisible = false;
        // Star objects are hidden and the counter is removed with no fade. RaysOff does nothing if
        // the renderer image is already inactive.
        StarsHidden(true);
        HideStarCounter(false);
        RaysOff();
    }

    private void Start()
    {
        Injector.Inject(this);
    }

    /// <summary>
    /// Set the lock state
    /// </summary>
    public void SetLock(bool locked, bool animated = false, UnityAction onComplete = null)
    {
        currentLock = locked;

        if(!animated)
        {
            if(locked)
            {
                // Only the difficulty icon is hidden here; the lock graphic and interactability
                // are handled by ShowLockIcon.
                image.gameObject.SetActive(false);
            }
            else
            {
                button.interactable = true;
                lockGroup.SetActive(false);
                lockIconVisible = false;
                // currentLock was cleared above, so SetDifficulty now activates the icon and sets
                // its sprite.
                SetDifficulty(currentDifficulty);
            }
            // Instant path: the callback runs synchronously before SetLock returns.
            if(onComplete != null) onComplete();
        }
        else
        {
            //animated
            AnimateLock(locked, onComplete);
        }
    }

    #region Loock

    /// <summary>
    /// Timeline: at 0s the lock group and icon shrink over 0.45s; at 0.65s the state is applied and
    /// the icon springs back; at 0.8s the stars grow to full size over 0.9s; at 1.8s onComplete
    /// runs.
    /// </summary>
    private void AnimateLock(bool locked, UnityAction onComplete = null)
    {
        float pop = 0.45f;
        float afterStageSpinWait = 0.35f;

        sequenceUnlock = DOTween.Sequence();

        sequenceUnlock.InsertCallback(0f, delegate
        {
            lockGroup.GetComponent<RectTransform>().DOScale(0.01f, pop).SetEase(Ease.InBack);
            image.rectTransform.DOScale(0.01f, pop).SetEase(Ease.InBack);
        });

        sequenceUnlock.InsertCallback(pop + 0.2f, delegate
        {
            // Called with animated false, so it takes the instant branch and does not re-enter
            // AnimateLock.
            SetLock(locked);
            if(!locked)HideStarCounter();

            //play open sound
            if(newUnlockClip != null && sound != null)sound.PlayIn(newUnlockClip);

            // (0.5, 0.5) minus (0, 0.5) gives (0.5, 0), flattening the icon vertically before it
            // springs back to full height over one second.
            image.rectTransform.localScale = originalScale - Vector2.up * originalScale.y*1f;
            image.rectTransform.DOScaleY(originalScale.y, 1f).SetEase(Ease.OutElastic);

            // Unlocking starts the looping highlight with rays; locking stops it.
            if(locked) HighlightOff();
            else HighlightOn(true);
        });

        sequenceUnlock.InsertCallback(pop + afterStageSpinWait, delegate
        {
            for(int i = 0; i < 3; i++)
            {
                starImages[i].rectTransform.DOScale(1f, pop * 2).SetEase(Ease.OutBack);
            }
        });

        sequenceUnlock.InsertCallback(pop + afterStageSpinWait + 1f, delegate
        {
            if(onComplete != null) onComplete();
        });
    }

    public void ShowLockIcon(bool animated, UnityAction onComplete = null)
    {
        // Returns early without calling onComplete, so a caller waiting on that callback gets
        // nothing if the lock is already showing.
        if(lockIconVisible)return;

        // The button becomes clickable while the lock is shown, so a locked level still receives
        // taps.
        button.interactable = true;
        lockIconVisible = true;
        lockGroup.SetActive(true);
        if(animated)
        {
            // The resting local positions are saved first; both graphics are moved away in world
            // space and then tweened back to these local positions.
            Vector2 lockPosStart = lockImage.rectTransform.localPosition;
            Vector2 lockPosShadowStart = lockShadow.rectTransform.localPosition;

            // Starts stretched to 1.25 in Y; after landing, each graphic springs back to 1 over
            // 0.6s.
            Vector3 scaleStart = new Vector3(1f,1.25f,1f);
            lockImage.rectTransform.localScale = scaleStart;
            lockShadow.rectTransform.localScale = scaleStart;
            
            // Screen diagonal in pixels; for example, 1920x1080 gives about 2203, so the lock
            // starts about 4406 pixels above its resting spot, well off screen.
            float fallOffset = Mathf.Sqrt(Screen.width*Screen.width + Screen.height*Screen.height);
            lockImage.rectTransform.position += Vector3.up * fallOffset*2;
            // 3π/4 radians (135°): cos is about -0.707 and sin about 0.707, so the shadow starts
            // one diagonal length up and to the left.
            float fallAngle = 2.3561945f;
            lockShadow.rectTransform.position += new Vector3(Mathf.Cos(fallAngle) * fallOffset, Mathf.Sin(fallAngle)* fallOffset);

            float animTime = 0.85f;

            //play fall sound
            if(pinFallClip != null && sound != null)sound.PlayIn(pinFallClip, null, animTime-0.05f, 0.5f);

            lockImage.rectTransform.DOLocalMove(lockPosStart, animTime).SetEase(Ease.InSine);
            lockShadow.rectTransform.DOLocalMove(lockPosShadowStart, animTime).SetEase(Ease.InSine);
            lockImage.rectTransform.DOScaleY(1f, 0.6f).SetDelay(animTime).SetEase(Ease.OutElastic);
            // onComplete fires when the shadow's bounce finishes, at 0.85 + 0.6 = 1.45s.
            lockShadow.rectTransform.DOScaleY(1f, 0.6f).SetDelay(animTime).SetEase(Ease.OutElastic).OnComplete(delegate
            {
                if(onComplete != null)onComplete();
            });
        }
        else if(onComplete != null) onComplete();
    }

    #endregion

    #region Stars

    /// <summary>
    /// Normalizes amount: 0 stays 0; 9 becomes 3 plus a crown, animated after the stars or shown at
    /// once; other values take amount % 3, so 4 gives 1 and 3 or 6 give 0. When animated, a result
    /// of 0 from a non-zero input is raised to 3.
    /// </summary>
    public void ShowStars(int amount, bool animated = false, UnityAction onComplete = null, UnityAction onAddStar = null)
    {
        StarsHidden(false);

        //amount sanity check
        bool money = false;
        if(amount != 0)
        {
            if(amount == 9)
            {
                amount = 3;

                if(animated) money = true;
                else SetCrown(false);
            }
            else amount %= 3;

            if(animated && amount == 0)
            {
                amount = 3;
            }
        }
        
        float animateTime = 0.5f;
        // Stars that were already earned are switched on instantly, with no sound or callbacks.
        for(int i = 0; i < currentStars; i++)//already shown ones
        {
            SetStar(true, i);
        }
        // Animated delays start at 0.5s, and each star adds 0.25s of animation plus a 0.15s gap,
        // so new stars 0, 1 and 2 start at 0.5, 0.9 and 1.3s.
        for(int i = currentStars; i < amount; i++)//new stars
        {
            // Only the last new star carries onComplete; when a crown follows, SetCrown takes over
            // the callback instead.
            if(i == (amount - 1) && !money)
            {
                animateTime += SetStar(true, i, animated, animateTime, onComplete, onAddStar);
            }
            else
            {
                animateTime += SetStar(true, i, animated, animateTime, null, onAddStar);
            }
            animateTime += 0.15f;
        }
        
        for(int i = amount; i < MAXSTARS; i++)//null the ones below current;
        {
            SetStar(false, i);
        }
        if(money)
        {
            SetCrown(true, animateTime, onComplete);
        }
        else if(amount <= currentStars && onComplete != null) onComplete();

        // Updated last, because the loops above need the previous count.
        currentStars = amount;
    }

    /// <summary>
    /// Toggles the star GameObjects themselves, separately from SetStar's on/off sprite.
    /// </summary>
    public void StarsHidden(bool state)
    {
        for(int i = 0; i < starImages.Length; i++)
        {
            starImages[i].gameObject.SetActive(!state);
        }
    }

    /// <summary>
    /// Returns how long the star animates (0.25s when animated, otherwise 0) so ShowStars can space
    /// the next one. An out-of-range index returns 0 and skips onComplete.
    /// </summary>
    private float SetStar(bool on, int starIndex, bool animated = false, float delay = 0.0f, UnityAction onComplete = null, UnityAction onAddStar = null)
    {
        if(starIndex < 0 || starIndex >= MAXSTARS)return 0.0f;

        // This function sets the despired star to 'on' or 'off'
        Image image = starImages[starIndex];

        Sprite starSprite = null;
        float alpha = 1;

        if(on)
        {
            starSprite = iconStarOn;
            alpha = 1;
        }
        else
        {
            starSprite = iconStarOff;
            alpha = (0.6f);
        }

        if(animated)
        {
            float popTime = 0.05f;
            float shrinkTime = 0.2f;
            
            // Each animated star builds its own sequence; the field keeps only the most recent
            // one.
            sequenceStar = DOTween.Sequence();

            sequenceStar.InsertCallback(delay, delegate
            {
                // The clip is picked by star index and plays only if newStarClips has an entry for
                // that index.
                if(sound != null && newStarClips.Length > starIndex)sound.PlayIn(newStarClips[starIndex], null, popTime, 0.7f);

                image.rectTransform.DOScale(1.25f, popTime).SetEase(Ease.OutSine);
            });
            
            // The sprite and alpha swap at the peak of the 1.25x pop, before shrinking back to 1x,
            // and onAddStar fires at that same moment.
            sequenceStar.InsertCallback(delay + popTime, delegate
            {
                image.sprite = starSprite;
                image.color = new Color(255, 255, 255, alpha);
                image.rectTransform.DOScale(1.00f, shrinkTime).SetEase(Ease.InOutSine);

                if(onAddStar != null)onAddStar();
            });
            
            sequenceStar.InsertCallback(delay + popTime + shrinkTime, delegate
            {
                if(onComplete != null)onComplete();
            });

            return popTime + shrinkTime;
        }
        else
        {
            image.sprite = starSprite;
            image.color = new Color(255, 255, 255, alpha);

            if(onComplete != null)onComplete();
            return 0f;
        }
    }

    /// <summary>
    /// Returns without calling onComplete if either counter reference is missing.
    /// </summary>
    public void SetStarCounter(int current, int total, bool fadeIn = true, UnityAction onComplete = null)
    {
        //sanity check
        if(starCounterHolder == null || starCounter == null)
            return;

        // A counter that is already visible gets a bloop instead, marking an update to a number
        // already on screen.
        bool animated = true;
        //stop the other animation
        if(starCounterHolder.gameObject.activeSelf)
            animated = false;

        starCounterHolder.gameObject.SetActive(true);

        if(fadeIn)
        {
            starCounterHolder.DOFade(1, 0.75f).OnComplete(delegate { if(onComplete != null) onComplete(); });
        }
        else
        {
            starCounterHolder.alpha = 1;
            if(onComplete != null) onComplete();
        }
        
        //bloop ANIMATION
        if(!animated)
            UI.Animations.feedback.Bloop(starCounterHolder.transform, 0.25f, 1.1f, 1, true);

        //set color
        string countercolor = "8CF239FF";
        // One color is used while current is below total and the other once the goal is met.
        if(current < total)
            countercolor = "FF0000FF";

        //set counter text
        starCounter.text = "<color=#" + countercolor + ">" + current + "</color>/" + total;

        // Once the goal is reached, the counter hides after one second; a hide still pending from
        // an earlier call is cancelled first, so the wait restarts.
        if(current >= total)
        {
            //cancel prev if any
            if(starCounterDelay != null)starCounterDelay.Cancel();

            starCounterDelay = Delay.DelayCallTo(()=>{
                HideStarCounter();
            }, 1f, transform);
        }
    }

    /// <summary>
    /// Fading deactivates the holder only after the 0.5s fade ends; without a fade, it is cleared
    /// at once.
    /// </summary>
    public void HideStarCounter(bool fadeOut = true)
    {
        if(starCounterHolder == null)return;

        if(fadeOut)
        {
            starCounterHolder.DOFade(0, 0.5f).OnComplete(delegate
            {
                starCounterHolder.gameObject.SetActive(false);
            });
        }
        else
        {
            starCounterHolder.alpha = 0f;
            starCounterHolder.gameObject.SetActive(false);
        }
    }

    #endregion


    #region Difficulty

    /// <summary>
    /// With MAXSTARS 3, star holders shrink one by one from 0.15s, 0.35s apart; the icon shakes
    /// from 1.65s, pops at 2.4s, and settles with the new sprite at 2.55s, when onComplete runs.
    /// </summary>
    public void ShowDifficulty(int difficulty, bool animated = false, UnityAction onComplete = null)
    {
        if(animated)
        {
            float animTime = 0.15f;
            float delayedFor = 0.45f;
            float starTweenStepTime = 0.35f;

            // 3 * 0.35 + 0.45 = 1.5s, the point at which the last star holder has finished
            // shrinking.
            float difficultyOffsetTime = MAXSTARS * starTweenStepTime + delayedFor;
            //lowering the flag first
            float lowerBuffTime = 0.75f;
            float popTime = 0.15f;
            // 0.5 * 1.45 = 0.725, the icon's scale at the peak of the pop.
            float popSize = originalScale.y * 1.45f;
            float shrinkTime = 0.1f;

            Transform[] starParent = new Transform[MAXSTARS];
            sequenceUnlock = DOTween.Sequence();
            float flagSize = originalScale.y;

            // Plays at 1.85s, partway through the shake.
            if(newDifficultyClip != null && sound != null)sound.PlayIn(newDifficultyClip, null, difficultyOffsetTime + 0.35f);

            //scan stars
            for(int i = 0; i < MAXSTARS; i++)
            {
                starParent[i] = starImages[i].transform.parent;
                Transform holder = starParent[i];
                holder.DOScale(0.01f, delayedFor).SetEase(Ease.InQuint).SetDelay(i * starTweenStepTime + animTime);
                
                if(newDifficultyEatClip != null && newDifficultyEatClip.Length > i && sound != null)
                    sound.PlayIn(newDifficultyEatClip[i], null, i * starTweenStepTime + animTime + 0.25f, 0.25f);

                // Each closure captures its own holder, so each callback hides its own star.
                // flagSize is shared and grows 0.5, 0.52, 0.54, 0.56 as the stars are eaten.
                sequenceUnlock.InsertCallback(i * starTweenStepTime + starTweenStepTime + animTime, delegate
                {
                    holder.gameObject.SetActive(false);
                    flagSize += 0.02f;
                    image.rectTransform.DOScale(flagSize, 1 - 0.55f).SetEase(Ease.OutElastic);
                });
            }

            sequenceUnlock.InsertCallback(difficultyOffsetTime + animTime, delegate
            {
                float shakeTime = 0.05f;
                float rotationAngle = 3f;

                image.rectTransform.DORotate(Vector3.forward * -(rotationAngle * 0.5f), shakeTime / 2, RotateMode.Fast).SetEase(Ease.InOutSine);

                float startWait = shakeTime / 2;
                // (0.75 - 0.025) / 0.05 = 14.5, truncated to 14 yoyo rotations of 0.05s.
                int amountOfShakes = (int)((lowerBuffTime - startWait) / shakeTime);

                image.rectTransform.DORotate(Vector3.forward * rotationAngle, shakeTime, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(amountOfShakes, LoopType.Yoyo).SetDelay(startWait);
                image.rectTransform.DOScale(flagSize+0.05f, lowerBuffTime).SetEase(Ease.InQuad);
            });

            sequenceUnlock.InsertCallback(lowerBuffTime + difficultyOffsetTime + animTime, delegate
            {
                // Stops the leftover shake and grow tweens so the pop starts from a clean state.
                image.rectTransform.DOKill();
                image.rectTransform.DOScale(Vector2.one*popSize, popTime).SetEase(Ease.OutQuint);
                image.rectTransform.DORotate(Vector3.zero, popTime, RotateMode.Fast).SetEase(Ease.InSine);

                //show stars return
                for(int i = 0; i < 3; i++)
                {
                    starParent[i].localScale = Vector2.one;//set scale because tweens had scaled the container to 0
                    starParent[i].gameObject.SetActive(true);
                }
                // Non-animated ShowStars(0) sets every star to the off sprite and resets
                // currentStars to 0, ready for the new difficulty's stars.
                ShowStars(0);
                StarsHidden(false);

                for(int i = 0; i < 3; i++)
                {
                    starImages[i].rectTransform.DOScale(1.25f, popTime).SetEase(Ease.OutSine);
                }
            });
            
            sequenceUnlock.InsertCallback(popTime + lowerBuffTime + difficultyOffsetTime + animTime, delegate
            {
                // The instant branch swaps the sprite at the peak of the pop; the sprite changes
                // only when the button is not locked.
                ShowDifficulty(difficulty);

                image.rectTransform.DOScale(originalScale, shrinkTime).SetEase(Ease.InOutQuint);

                //set the star scale
                for(int i = 0; i < 3; i++)
                {
                    starImages[i].rectTransform.DOScale(1f, shrinkTime).SetEase(Ease.InOutSine);
                }

                if(onComplete != null) onComplete();
            });
        }
        else
        {
            // This function displays the stage the player (or player stats) is currently up to
            SetDifficulty(difficulty);
        }
    }

    /// <summary>
    /// The difficulty is recorded even while locked, so a later SetLock(false) can apply it.
    /// </summary>
    private void SetDifficulty(int difficulty)
    {
        currentDifficulty = difficulty;

        if(!currentLock)
        {
            image.gameObject.SetActive(true);
            switch(difficulty)
            {
                case 0://EASY
                default:
                    image.sprite = iconEasy;
                    break;
                case 1://NORMAL
                    image.sprite = iconNormal;
                    break;
                case 2://HARD
                    image.sprite = iconHard;
                    break;
            }
        }
    }

    /// <summary>
    /// Kills any previous highlight. It then repeats, every 3.3s (1.5 + 0.6 * 3), a set of three
    /// wobble bursts, each a 0.6s squash-stretch with ±6° sways, followed by a reset to rest scale
    /// and rotation.
    /// </summary>
    public void HighlightOn(bool withRays)
    {
        if(sequenceHighlight != null)sequenceHighlight.Kill();
        sequenceHighlight = DOTween.Sequence();
        
        if(withRays)RaysOn();
        else RaysOff();

        RectTransform tr = image.rectTransform;
        float time = 0.15f;
        float rotation = 6;
        int repeats = 3;//how many times

        // This sequence contains only a callback at 0.6s, so three loops fire the burst at 0.6,
        // 1.2 and 1.8s.
        Sequence beating = DOTween.Sequence().SetLoops(repeats);
        beating.InsertCallback(time * 4, delegate
        {
            tr.DOScaleY(originalScale.y * 0.95f, time).SetEase(Ease.InOutSine);
            tr.DOScaleY(originalScale.y * 1.05f, time).SetDelay(time).SetEase(Ease.InOutSine);
            tr.DOScaleY(originalScale.y * 0.95f, time).SetDelay(time * 2).SetEase(Ease.InOutSine);
            tr.DOScaleY(originalScale.y * 1.05f, time).SetDelay(time * 3).SetEase(Ease.InOutSine);

            tr.DORotate(Vector3.forward * rotation, time * 2, RotateMode.Fast).SetEase(Ease.InOutSine);
            tr.DORotate(Vector3.forward * -rotation, time * 2, RotateMode.Fast).SetDelay(time * 2).SetEase(Ease.InOutSine);
        });

        Sequence ending = DOTween.Sequence();
        // At 0.15 * 4 * 4 = 2.4s, after the last burst, the icon eases back to rest height and
        // zero rotation.
        ending.InsertCallback(time * 4 * (repeats + 1), delegate
        {
            tr.DOScaleY(originalScale.y, time).SetEase(Ease.InOutSine);
            tr.DORotate(Vector3.zero, time * 2, RotateMode.Fast).SetEase(Ease.InOutSine);
        });
        
        // The loop is placed at the timeline's end, so the sequence lasts 3.3s; SetLoops(-1)
        // replays it without end until HighlightOff or the next HighlightOn kills it.
        sequenceHighlight.InsertCallback(1.5f + time * 4 * repeats, delegate
               {
                   Sequence loopBeating = DOTween.Sequence().SetLoops(repeats);
                   loopBeating.InsertCallback(time * 4, delegate
                   {
                       tr.DOScaleY(originalScale.y * 0.95f, time).SetEase(Ease.InOutSine);
                       tr.DOScaleY(originalScale.y * 1.05f, time).SetDelay(time).SetEase(Ease.InOutSine);
                       tr.DOScaleY(originalScale.y * 0.95f, time).SetDelay(time * 2).SetEase(Ease.InOutSine);
                       tr.DOScaleY(originalScale.y * 1.05f, time).SetDelay(time * 3).SetEase(Ease.InOutSine);
    
                       tr.DORotate(Vector3.forward * rotation, time * 2, RotateMode.Fast).SetEase(Ease.InOutSine);
                       tr.DORotate(Vector3.forward * -rotation, time * 2, RotateMode.Fast).SetDelay(time * 2).SetEase(Ease.InOutSine);
                   });
    
    
                   Sequence loopEnding = DOTween.Sequence();
                   loopEnding.InsertCallback(time * 4 * (repeats + 1), delegate
                   {
                       tr.DOScaleY(originalScale.y, time).SetEase(Ease.InOutSine);
                       tr.DORotate(Vector3.zero, time * 2, RotateMode.Fast).SetEase(Ease.InOutSine);
                   });
               }).SetLoops(-1);
    }

    public void HighlightOff()
    {
        // The scale is reset before the kill, and killing does not complete tweens, so the icon
        // stays at rest scale.
        image.transform.localScale = originalScale;
        image.transform.DOKill();

        if(sequenceHighlight != null)sequenceHighlight.Kill();

        RaysOff();
    }

    #endregion

    /// <summary>
    /// The renderer image's active state is the on/off flag for both RaysOn and RaysOff, so a
    /// second RaysOn while the effect runs does nothing.
    /// </summary>
    private void RaysOn()
    {
        if(vfxRays == null)return;

        if(vfxRendererImage.gameObject.activeSelf)return;

        vfxRays.gameObject.SetActive(true);
        vfxRendererImage.gameObject.SetActive(true);
        vfxRendererImage.GetComponent<VfxRenderer>().source.enabled = true;
        
        //from start
        vfxRays.transform.localScale = Vector3.one * raysScaleStart;
        vfxRendererImage.GetComponent<VfxRenderer>().Show();

        if(sequenceRays != null)sequenceRays.Kill();
        sequenceRays = DOTween.Sequence();
        
        // Rays grow from raysScaleStart to raysScaleGoTo while fading in over 0.55s, hold 1.5s,
        // then fade and shrink to 0.5 over 4s, with RaysOff called at the end.
        float growTime = 0.55f;
        float wait = 0.0f;
        float stayFor = 1.5f;//delay before disapearing
        float shrinkTime = 4f;
        
        sequenceRays.InsertCallback(wait, delegate
        {
            vfxRays.DOFade(1, growTime).SetEase(Ease.OutQuint);
            vfxRays.transform.DOScale(raysScaleGoTo, growTime).SetEase(Ease.OutQuint);
        });
        sequenceRays.InsertCallback(wait + growTime + stayFor, delegate
        {
            vfxRays.DOFade(0, shrinkTime).SetEase(Ease.InOutQuint).OnComplete(RaysOff);
            vfxRays.transform.DOScale(0.5f, shrinkTime).SetEase(Ease.InOutQuint);
        });
    }

    /// <summary>
    /// Does nothing if the effect is already off. Otherwise it kills the timeline and tweens and
    /// leaves alpha at 0 and scale at 0.05 for the next RaysOn.
    /// </summary>
    private void RaysOff()
    {
        if(vfxRays == null)return;

        if(!vfxRendererImage.gameObject.activeSelf)return;

        if(sequenceRays != null)sequenceRays.Kill();
        vfxRays.gameObject.SetActive(false);
        vfxRendererImage.gameObject.SetActive(false);
        vfxRendererImage.GetComponent<VfxRenderer>().source.enabled = false;
        vfxRays.DOKill();
        vfxRays.transform.DOKill();
        vfxRays.alpha = 0f;
        vfxRays.transform.localScale = Vector3.one * 0.05f;
    }

    /// <summary>
    /// Without animation, the crown is just activated and onComplete runs at once. With animation,
    /// the crown grows from zero after delay, and onComplete runs when the ColorTweaks add value
    /// reaches 0, at delay + 0.75s.
    /// </summary>
    private void SetCrown(bool animated, float delay = 0f, UnityAction onComplete = null)
    {
        if(crown == null)return;
        // Read before the scale is zeroed below, then used as the uniform target scale, so the
        // crown must be at its rest scale when this is called.
        float crownScaleY = crown.transform.localScale.y;

        if(animated)
        {
            float tweenTime = 0.25f;
            //sound
            if(newCrownClip != null && sound != null)sound.PlayIn(newCrownClip, null, delay);
            
            //color Animation
            crown.SetAdd(1);

            //scale Animation
            crown.transform.localScale = Vector3.zero;
            crown.transform.DOScale(crownScaleY, tweenTime).SetEase(Ease.OutQuint).SetDelay(delay);
            
            //color animation
            crown.DoAdd(0, 0.5f).SetDelay(tweenTime + delay).OnComplete(delegate
            {
                if(onComplete != null)onComplete();
            });
        }
        else
        {
            //still need a O Complete event to chain animations
            if(onComplete != null)onComplete();
        }

        //disaply them
        crown.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Wired to the Button in Awake, so listeners subscribe to this component's onClick rather than
    /// to the Button itself.
    /// </summary>
    private void OnButtonClick()
    {
        onClick.Invoke();
    }
}
