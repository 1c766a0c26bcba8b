/*
 * Lists three assembly signing modes: delay signing and two forms of full signing.
 */
namespace ZennoVex.IviDriver.ObjectModel
{
  public enum AssemblySigningMode
  {
    Delay,
    Full,
    FullWithNimbusTempKey
  }
}
