/*
 * A camera layer that shows an effect spawned by a VfxSpawner found on its render source. Show
 * takes a Vfx, or the default one, looks up the spawner on source if none is set, spawns the
 * effect, starts the duration countdown, fades the layer image in and enables the object; ShowIn
 * and ShowAt first position it. Update counts the duration down with unscaled time. When it runs
 * out, Update fades the image and asks the spawner to remove the effect. When the spawner reports
 * disposal, autoDisable hides this object and disables the source.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LorvaTor.UI;

namespace UI
{
  // Shows a FX from a VfsSpawner prefab inside one of a RenderScene layers

  public class VfxRenderer : CameraLayer
  {
    // ------------------------------------------------------------------
    // Custom state
    // ------------------------------------------------------------------
    public VfxSpawner spawner;
    public Vfx vfx;
    public bool showOnStart;
    public bool autoDisable = true;
    public GameObject current;

    // if Duration > 0, the effect will hide when time expires
    // deduced from removeIn
    public float duration = -1;

    protected RectTransform rectTransform;
    protected CameraLayer layer;

    // Applied when displaying an FX (optional)
    public float fadeIn;
    public float fadeOut;
    protected float removeIn = 0.0f;

    protected override void Awake()
    {
      base.Awake();

      rectTransform = GetComponent<RectTransform>();
      layer = GetComponent<CameraLayer>();
      enabled = true;

      if (source != null)
      {
        // Keeps the source across scene loads; OnDestroy destroys it together with this renderer.
        DontDestroyOnLoad(source.gameObject);
      }
    }

    protected override void Start()
    {
      base.Start();

      if (showOnStart)
      {
        Show();
      }
      else if (autoDisable)
      {
        // Without showOnStart, the layer starts hidden and its source starts disabled.
        Disable();
      }
    }

    protected virtual void Update()
    {
      // Remove from duration
      if (removeIn > 0)
      {
        removeIn -= Time.unscaledDeltaTime;
        // This fires once per Show, because removeIn is refilled only there. With duration 2 and
        // fadeOut 0.5, the fade starts 2 s after Show and removal follows 0.5 s later.
        if (removeIn <= 0)
        {
          if (fadeOut > 0)
          {
            DOTween.Kill(image);
            image.DOFade(0, fadeOut)
              .SetEase(Ease.InQuint)
              .OnComplete(FadeoutComplete);
          }
          else
          {
            FadeoutComplete();
          }
        }
      }
    }

    protected virtual void FadeoutComplete()
    {
      spawner.Remove();
    }

    protected virtual void OnDestroy()
    {
      if (source != null)
      {
        Destroy(source.gameObject);
      }

      source = null;
    }

    protected void Disable()
    {
      gameObject.SetActive(false);

      if (source != null)
      {
        source.enabled = false;
      }
    }

    protected void Enable()
    {
      gameObject.SetActive(true);

      if (source != null)
      {
        source.enabled = true;
      }
    }

    public void ShowIn(Transform from, Vfx vfx = null, bool over = true, Vector3 offset = new Vector3())
    {
      transform.SetParent(from.transform.parent, false);
      // With from at sibling index 3, this gives 4 when over is true, drawing after it, and 2
      // otherwise.
      transform.SetSiblingIndex(from.GetSiblingIndex() + (over ? 1 : -1));
      transform.position = from.position + offset;
      Show(vfx);
    }

    public void ShowAt(Transform from, Vfx vfx = null, Vector3 offset = new Vector3())
    {
      transform.position = from.position + offset;
      Show(vfx);
    }

    public void ShowAt(Vector3 at, Vfx vfx = null)
    {
      transform.position = at;
      Show(vfx);
    }

    public void Show(Vfx vfx = null)
    {
      if (vfx == null)
      {
        vfx = this.vfx;
      }

      if (vfx.prefab == null && vfx.mobilePrefab == null)
      {
        Debug.LogError("No VFX prefab on " + gameObject.name);
        return;
      }

      // Make sure this camera renders only certain scene
      if (source == null)
      {
        Debug.LogError("Please set RenderScene on " + gameObject.name);
        return;
      }

      // Ref to layer
      layer.source = source;

      // find current or spawner from camera layer source
      if (spawner == null)
      {
        // The spawner is looked up only when none is set, so one assigned in the inspector or
        // found earlier is reused.
        spawner = source.GetComponent<VfxSpawner>();
      }

      if (spawner != null)
      {
        // OnSpawnerDisposed becomes the spawner's disposal callback, so a removal triggered from
        // Update ends in Disable when autoDisable is on.
        spawner.Spawn(vfx, OnSpawnerDisposed);

        // count for removal
        removeIn = duration;

        if (fadeIn > 0)
        {
          DOTween.Kill(image);
          // Alpha starts at 0 so that DOFade can raise it to 1.
          image.color = new Color(255, 255, 255, 0);

          image.DOFade(1, fadeIn)
            .SetEase(Ease.OutQuad)
            .OnComplete(FadeinComplete);
        }
        else
        {
          DOTween.Kill(image);
          image.SetAlpha(1);
        }
      }
      else
      {
        Debug.Log("No spawner found from " + gameObject.name + " or on " + source.gameObject.name);
      }

      // This runs even when no spawner was found, so the layer is shown without an effect.
      Enable();
    }

    protected virtual void FadeinComplete()
    {
    }

    protected void OnSpawnerDisposed()
    {
      if (autoDisable)
      {
        Disable();
      }
    }
  }
}
