/*
 * Classifies an attribute as normal or as one of four RepCap roles.
 */
namespace ZennoVex.IviDriver.ObjectModel
{
  public enum AttributeKind
  {
    Normal,
    RepCapSelector,
    RepCapCount,
    RepCapName,
    RepCapIndexer
  }
}
