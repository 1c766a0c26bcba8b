/*
 * Classifies values as integer, boolean, real or string; Unknown is the zero default.
 */
using Microsoft.Cci;
using System;

namespace ZennoVex.Nimbus.Build.Tasks {
  internal enum DataComponentType {
    Unknown = 0,
    Integer = 1,
    Boolean = 2,
    Real = 3,
    String = 4,
  }
}
