using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Holds references to the button's parts; the class has no behaviour of its own.
/// </summary>
public class RoundButton : MonoBehaviour
{
  public Image bg;
  public Image icon;
  public Localize title;
  public Text text;

  // Use this for initialization
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
  }
}
