/*
 * Base for a UI command with a typed parameter T. The untyped IUICommand and ILogicAction members
 * each cast their object parameter to T and forward to the typed member. The constructor fixes the
 * name, attribute list and behavior once. Display name and group come from a UIMemberDescriptor of
 * the runtime type, and availability follows from GetStatus, which derived commands override
 * alongside Execute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using ELMEVEX.Utils;

namespace ELMEVEX.UI
{
  public abstract class UICommand<T> : IUICommand, ILogicAction
  {
    public virtual string Section
    {
      get { return null; }
    }


    public abstract void Execute(T parameter);

    #region Properties

    public string Name
    {
      get;
      private set;
    }

    public IList<Attribute> Attributes
    {
      get;
      private set;
    }

    public UIActionBehavior Behavior
    {
      get;
      private set;
    }

    public virtual bool Browsable
    {
      get
      {
        var browsable = Attributes.OfType<BrowsableAttribute>().FirstOrDefault();
        // Without a BrowsableAttribute the command counts as browsable.
        return browsable?.Browsable ?? true;
      }
    }

    #endregion

    #region Constructors

    protected UICommand()
      : this(null, null, UIActionBehavior.None, true, true)
    {
    }

    protected UICommand(string name)
      : this(name, null, UIActionBehavior.None, true, false)
    {
    }

    protected UICommand(string name, IList<Attribute> attributes, UIActionBehavior behavior)
      : this(name, attributes, behavior, false, false)
    {
    }

    /// <summary>
    /// With a default name, the runtime type name loses a trailing "Command", so SaveCommand gives
    /// Save, while a type named just Command keeps its name; an explicit name is checked by the
    /// guard instead. Default attributes are read from the type, inherited ones included. A null or
    /// empty list becomes the shared Boxes.EmptyAttributeArray; any other list is wrapped in a
    /// read-only proxy.
    /// </summary>
    private UICommand(string name, IList<Attribute> attributes, UIActionBehavior behavior, bool defaultAttributes, bool defaultName)
    {
      if (defaultName)
      {
        Name = GetType().Name;
        if (Name.EndsWith("Command") && Name.Length > "Command".Length)
          Name = Name.Remove(Name.Length - "Command".Length, "Command".Length);
      }
      else
      {
        Utils.Guard.ArgumentIsValidPropertyName(name, "name");
        Name = name;
      }
      Attributes = defaultAttributes ? GetType().GetCustomAttributes(true).Cast<Attribute>().ToArray() : attributes;
      Attributes = (Attributes != null && Attributes.Count != 0)
        ? new Collections.ObjectModel.ReadOnlyProxyList<Attribute>(Attributes)
        : Boxes.EmptyAttributeArray;
      Behavior = behavior;
    }

    #endregion

    #region Implementation

    string IUICommand.GetDisplayName(object parameter)
    {
      return GetDisplayName((T)parameter);
    }

    public virtual string GetDisplayName(T parameter)
    {
      var descriptor = UIMemberDescriptor.Create(GetType());
      return descriptor.DisplayName;
    }

    IList<string> IUICommand.GetGroupDisplayName(object parameter)
    {
      return GetGroupDisplayName((T)parameter);
    }

    public virtual IList<string> GetGroupDisplayName(T parameter)
    {
      var descriptor = UIMemberDescriptor.Create(GetType());
      return descriptor.GroupDisplayName;
    }

    object IUICommand.GetImage(int preferedSize, object parameter)
    {
      return GetImage(preferedSize, (T)parameter);
    }

    public virtual object GetImage(int preferedSize, T parameter)
    {
      return null;
    }

    bool ILogicAction.CanExecute(object parameter)
    {
      return CanExecute((T)parameter);
    }

    public bool CanExecute(T parameter)
    {
      IUICommandStatus status = GetStatus(parameter);
      // A null status counts as available, so derived commands may return null from GetStatus.
      return status == null || status.Available;
    }

    IUICommandStatus IUICommand.GetStatus(object parameter)
    {
      return GetStatus((T)parameter);
    }

    public virtual IUICommandStatus GetStatus(T parameter)
    {
      // command is always active by default
      return UICommandStatus.AvailableStatus;
    }


    void ILogicAction.Execute(object parameter)
    {
      Execute((T)parameter);
    }

    #endregion
  }
}
