using Microsoft.Build.Framework;

namespace ZennoVex.Nimbus.Build.Tasks {
  /// <summary>
  /// Numeric values are shared with SetupProjectKind, so renumbering either enum breaks the
  /// correspondence.
  /// </summary>
  public enum DriverKind {
    /// <summary>
    /// COM/IVI-COM driver.
    /// </summary>
    IviCom = 0,
    /// <summary>
    /// C#/IVI-CS driver.
    /// </summary>
    IviNet = 1,
    /// <summary>
    /// IVI-C driver.
    /// </summary>
    IviC = 2,
  }
}
