using Microsoft.Build.Framework;

namespace ZennoVex.Nimbus.Build.Tasks {
  /// <summary>
  /// Each member takes its value from DriverKind, so a cast between the two enums keeps the same
  /// kind.
  /// </summary>
  public enum SetupProjectKind {
    /// <summary>
    /// IVI/IVI-COM driver setup project.
    /// </summary>
    IviCom = DriverKind.IviCom,
    /// <summary>
    /// IVI/IVI-CS driver setup project.
    /// </summary>
    IviNet = DriverKind.IviNet,
    /// <summary>
    /// IVI-C driver setup project.
    /// </summary>
    IviC = DriverKind.IviC,
  }
}
