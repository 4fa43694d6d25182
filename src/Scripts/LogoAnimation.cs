/*
 * Grows the logo from zero with an elastic scale, then starts a looping breathe and sway plus a
 * one-off move to a fixed position. Complete skips straight to the end state.
 */
using UnityEngine;
using DG.Tweening;

public class LogoAnimation : MonoBehaviour {

    public float startDelay;
   
    private Sequence sequence;
    private Tweener translation;

    private void Start()
    {
        transform.localScale = new Vector3(0, 0);

        sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(1, 1.5f).SetEase(Ease.OutElastic).SetDelay(startDelay));
        // The bounce starts 0.6 seconds into the 1.5 second grow, overlapping it.
        sequence.InsertCallback(startDelay + 0.6f, StartBounce);
    }

    public void StartBounce ()
    {
        translation = UI.Animations.move.MoveTo(transform as RectTransform, new Vector2(-54, -135), 2, Ease.InOutQuad);
        // Both loops are endless yoyos, so they keep running after Complete.
        transform.DOScale(1.15f, 2).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad).SetDelay(.5f);
        transform.DOLocalRotate(new Vector3(0, 0, 2.5f), .75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
    }

    public void Complete ()
    {
        sequence.Complete();
        // If the sequence's callback has not set translation, StartBounce runs here so translation
        // can be completed.
        if (translation == null) StartBounce();
        translation.Complete();
    }

}
