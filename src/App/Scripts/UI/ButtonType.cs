/*
 * Kinds of button; only normal exists.
 */
namespace UI
{
  public enum ButtonType
  {
    normal
  }
}
