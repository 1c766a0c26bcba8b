/*
 * Holds a help node path, which the constructor requires to be neither null nor empty.
 */
using System;

namespace ZennoVex.Nimbus.Help.ObjectModel
{
public class HelpItem
{
  public HelpItem(string nodePath)
  {
    if (string.IsNullOrEmpty(nodePath))
    {
      throw new ArgumentNullException("nodePath");
    }

    _nodePath = nodePath;
  }

  public string NodePath
  {
    get { return _nodePath; }
  }

  private string _nodePath;
}
}
