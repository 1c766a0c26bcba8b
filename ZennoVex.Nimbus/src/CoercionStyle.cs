/*
 * Three coercion directions: none, up or down.
 */
namespace ZennoVex.Nimbus
{
  public enum CoercionStyle
  {
    None,
    Up,
    Down
  }
}
