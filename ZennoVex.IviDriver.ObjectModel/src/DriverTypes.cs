/*
 * Bit flags for the three driver kinds; they can be combined, and None is zero.
 */
namespace ZennoVex.IviDriver.ObjectModel
{
  using System;

  [Flags]
  public enum DriverTypes
  {
    None = 0,

    IviNet = 1 << 0,
    IviCom = 1 << 1,
    IviC   = 1 << 2
  }
}
