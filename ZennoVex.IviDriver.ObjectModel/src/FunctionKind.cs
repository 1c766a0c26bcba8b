/*
 * Separates normal functions from two RepCap-related function kinds.
 */
namespace ZennoVex.IviDriver.ObjectModel
{
  public enum FunctionKind
  {
    Normal,
    RepCapGetName,
    RepCapSetSelector
  }
}
