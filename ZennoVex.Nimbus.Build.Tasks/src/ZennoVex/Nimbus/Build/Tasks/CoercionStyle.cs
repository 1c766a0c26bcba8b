/*
 * Defines three coercion styles, None, Up and Down, numbered 0 through 2.
 */
namespace ZennoVex.Nimbus.Build.Tasks {
  public enum CoercionStyle {
    None = 0,
    Up = 1,
    Down = 2,
  }
}
