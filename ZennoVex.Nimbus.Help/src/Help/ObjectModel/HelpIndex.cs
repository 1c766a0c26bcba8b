/*
 * Builds a keyword index of help topics in which each keyword maps to the topics that list it,
 * kept in sorted key order. The index also records the node paths of the default topic and the
 * home topic.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVex.Nimbus.Help.ObjectModel
{
public class HelpIndex
{
  public HelpIndex()
  {
    _entries = new SortedList();
    _homeTopic = string.Empty;
    _defaultTopic = string.Empty;
  }

  public string DefaultTopic
  {
    get { return _defaultTopic; }
  }

  public string HomeTopic
  {
    get { return _homeTopic; }
  }

  public void Add(HelpTopic topic)
  {
    if (topic == null)
    {
      throw new ArgumentNullException("topic");
    }

    // If several topics are flagged as default or home, the one added last sets the stored path.
    if (topic.IsDefaultPage)
    {
      _defaultTopic = topic.NodePath;
    }

    if (topic.IsHomePage)
    {
      _homeTopic = topic.NodePath;
    }

    foreach (string key in topic.KIndex)
    {
      // The non-generic SortedList returns null for an absent key, so the first topic under a
      // keyword creates that keyword's list. A keyword repeated within one topic adds that topic
      // twice.
      List<HelpTopic> topics = (List<HelpTopic>)_entries[key];
      if (topics != null)
      {
        topics.Add(topic);
      }
      else
      {
        topics = new List<HelpTopic>();
        topics.Add(topic);
        _entries.Add(key, topics);
      }
    }
  }

  public string[] GetNodeNames()
  {
    List<string> keys = new List<string>();
    foreach (string key in _entries.Keys)
    {
      keys.Add(key);
    }

    return keys.ToArray();
  }

  public HelpTopic[] GetTopics(string nodeName)
  {
    if (nodeName == null)
    {
      throw new ArgumentNullException("nodeName");
    }

    List<HelpTopic> topics = (List<HelpTopic>)_entries[nodeName];
    if (topics != null)
    {
      return topics.ToArray();
    }

    return new HelpTopic[] {};
  }

  private SortedList _entries;
  private string _homeTopic;
  private string _defaultTopic;
}
}
