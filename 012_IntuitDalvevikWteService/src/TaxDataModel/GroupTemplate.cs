using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// A form set (federal, state, city...) that the engine can add to a return.
  /// </summary>
  public class GroupTemplate
  {
    [Flags]
    public enum AgencyScopeType
    {
      None = 0,
      Federal = 1,
      State = 2,
      StateIndividual = 4,
      StateReturn = 8,
      City = 16,
      Member = 32,
      Self = 64,
      UseWhenStateIsEntitled = 128
    }

    public string Id { get; set; }
    public string Name { get; set; }
    public string ShortName { get; set; }
    public string LongName { get; set; }
    public string Title { get; set; }
    public string TaxYear { get; set; }
    public string Version { get; set; }
    public string RuntimeId { get; set; }
    public AgencyScopeType AgencyScope { get; set; }
    public bool Internal { get; set; }

    public override bool Equals(object obj)
    {
      GroupTemplate other = obj as GroupTemplate;
      return other != null && string.Equals(Id, other.Id);
    }

    public override int GetHashCode()
    {
      return Id == null ? 0 : Id.GetHashCode();
    }
  }

  /// <summary>
  /// A form set added to a return.
  /// </summary>
  public class GroupCopy
  {
    public string Id { get; set; }
    public string Name { get; set; }
    public GroupCopy()
    {
      Children = new List<GroupCopy>();
    }

    public string Address { get; set; }
    public GroupTemplate Template { get; set; }
    public IList<GroupCopy> Children { get; private set; }
  }

  /// <summary>
  /// A form of a form set.
  /// </summary>
  public class ContainerTemplate
  {
    public string Id { get; set; }
    public bool Internal { get; set; }
    public string ShortName { get; set; }
    public string LongName { get; set; }
  }

  /// <summary>
  /// A copy of a form on a return.
  /// </summary>
  public class ContainerCopy
  {
    public string Address { get; set; }
    public string RuntimeId { get; set; }
    public string ShortName { get; set; }
    public string LongName { get; set; }
    public string AutomationId { get; set; }
    public bool Used { get; set; }
    public bool PartOfReturn { get; set; }
    public bool Done { get; set; }
    public bool Hidden { get; set; }
  }

  /// <summary>
  /// The forms of one form set.
  /// </summary>
  public class ContainerTemplateList
  {
    public ContainerTemplateList()
    {
      Templates = new List<ContainerTemplate>();
    }

    public GroupTemplate Parent { get; set; }
    public List<ContainerTemplate> Templates { get; private set; }
  }

  /// <summary>
  /// The form copies of one form set copy.
  /// </summary>
  public class ContainerCopyList
  {
    public ContainerCopyList()
    {
      Containers = new List<ContainerCopy>();
    }

    public GroupCopy Parent { get; set; }
    public List<ContainerCopy> Containers { get; private set; }
  }

  /// <summary>
  /// Where the user stands in the return: group copy, form copy, line and element.
  /// </summary>
  public class ActiveGroupContext
  {
    public string ActiveGroupCopyAddress { get; set; }
    public string ActiveContainerCopyAddress { get; set; }
    public int ActiveFormLineAddress { get; set; }
    public int ActiveElementAddress { get; set; }
  }
}
