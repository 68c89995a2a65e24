/*
 * Declares UI command contracts. A command adds a name, section, attributes, behavior flags and
 * browsability to ILogicAction, and derives its display name, group path, image and status from
 * the parameter. A manager finds commands and their shortcuts, and a provider may supply a custom
 * manager for a model type.
 */
namespace ELMEVEX.UI {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.ComponentModel.Design;
    using ELMEVEX.Collections;

    public interface IUICommand : ILogicAction
    {
        string Name { get; }
        string Section { get; }        
        IList<Attribute> Attributes { get; }
        UIActionBehavior Behavior { get; }
        bool Browsable { get; }
        string GetDisplayName(object parameter);
        IList<string> GetGroupDisplayName(object parameter);
        object GetImage(int preferedSize, object parameter);
        IUICommandStatus GetStatus(object parameter);
    }

    public interface ICustomUICommandManagerProvider
    {
        IUICommandManager GetUICommandManager(Type modelType);
    }
    
    public interface IUICommandManager
    {
        ICollection<IUICommand> Commands { get; }
        IUICommand this[string commandName] { get; }
        /// <summary>
        /// Lookups by shortcut and by type return sequences, because several commands can share one
        /// key or one type.
        /// </summary>
        IEnumerable<IUICommand> this[Keys commandShortcut] { get; }
        IEnumerable<IUICommand> this[Type commandType] { get; }
        IList<Keys> GetCommandShortcuts(string commandName);
        IList<Keys> GetCommandShortcuts(IUICommand command);
    }

    public interface IUICommandUnavailableReason
    {
        string Reason { get; }
        string Solution { get; }
    }

    public interface IUICommandStatus
    {
        bool Available { get; }
        bool Visible { get; }
        string ExecutePromptMessage { get; }
        /// <summary>
        /// Filled in to explain why a command is unavailable, with a suggested solution.
        /// </summary>
        IUICommandUnavailableReason UnavailableReason { get; }
    }
}
