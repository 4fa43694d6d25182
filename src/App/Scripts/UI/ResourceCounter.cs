/*
 * A counter that, on Awake and also in edit mode, sets its icon image to the sprite that icons
 * returns for type; it is left unchanged when icons, the image or the sprite is missing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
  [ExecuteInEditMode]
  public class ResourceCounter : BaseCounter
  {
    public App.Store.Resource type;
    public Image icon;
    public App.ResourceIcons icons;

    protected override void Awake()
    {
      base.Awake();
      UpdateContent();
    }

    protected override void Update()
    {
      base.Update();
    }

    private void UpdateContent()
    {
      if (icons == null)
        return;

      var icon = icons.GetIcon(type);
      if (this.icon != null && icon != null)
        this.icon.sprite = icon;
    }
  }
}
