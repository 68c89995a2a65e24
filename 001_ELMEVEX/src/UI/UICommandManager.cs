using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Utils;

namespace ELMEVEX.UI
{
  /// <summary>
  /// The helper class for easy setting/updating UI controls by means of UI command models
  /// Uses string model name as entry point for UI command model
  /// </summary>
  public class UICommandManager : IUICommandManager
  {
    /// <summary>
    /// Command names are unique keys; one shortcut may map to several commands.
    /// </summary>
    private readonly Dictionary<string, IUICommand> m_commands = new Dictionary<string, IUICommand>();
    private readonly IDictionary<Keys, IList<IUICommand>> m_shortcuts = new Dictionary<Keys, IList<IUICommand>>();

    public ICollection<IUICommand> Commands
    {
      get { return m_commands.Values; }
    }

    public IUICommand this[string commandName]
    {
      get
      {
        Guard.ArgumentIsNotNullOrEmpty(commandName, "commandName");
        return m_commands.TryGetValueDefault(commandName, null);
      }
    }

    public IEnumerable<IUICommand> this[Keys commandShortcut]
    {
      get
      {
        // Keys.None is never stored as a shortcut, so asking for it is an argument error.
        if (commandShortcut == Keys.None)
          throw new ArgumentException();
        IList<IUICommand> item = m_shortcuts.TryGetValueDefault(commandShortcut, null);
        return item == null ? Enumerable.Empty<IUICommand>() : item.AsEnumerable();
      }
    }

    /// <summary>
    /// Gets contained commands of the specified type
    /// </summary>
    /// <param name="commandType">The type of command</param>
    /// <returns>The enumerator of commands of the specified type</returns>
    public IEnumerable<IUICommand> this[Type commandType]
    {
      get
      {
        Utils.Guard.ArgumentNotNull(commandType, "commandType");
        return Commands.Where(x => commandType.IsAssignableFrom(x.GetType()));
      }
    }

    /// <summary>
    /// Executes command with the specified name
    /// </summary>
    /// <param name="commandName">The command name to process</param>
    /// <param name="parameter">The command parameter</param>
    public void Execute(string commandName, object parameter)
    {
      Utils.Guard.ArgumentIsNotNullOrEmpty(commandName, "commandName");

      IUICommand command = this[commandName];
      if (command == null)
        return;

      // Unlike UICommandContext, this shows no message or prompt and lets exceptions from Execute
      // propagate.
      if (command.CanExecute(parameter))
        command.Execute(parameter);
    }

    /// <summary>
    /// Gets status of the command with the specified name
    /// </summary>
    /// <param name="commandName">The command name</param>
    /// <param name="parameter">The command parameter</param>
    /// <returns>UI command status object</returns>
    public IUICommandStatus GetCommandStatus(string commandName, object parameter)
    {
      var command = this[commandName];
      if (command == null)
        return UICommandStatus.UnavailableHiddenStatus;
      return command.GetStatus(parameter);
    }

    /// <summary>
    /// Registers command within the specified shortcut keys
    /// </summary>
    /// <param name="command">The command instance</param>
    /// <param name="shortcuts">The shortcut keys for command invoking</param>
    public void RegisterCommand(IUICommand command, params Keys[] shortcuts)
    {
      Guard.ArgumentNotNull(command, "command");
      Guard.ArgumentIsNotNullOrEmpty(command.Name, "command.Name");

      // Duplicate names are rejected before anything is stored, so a failed call changes nothing;
      // repeated shortcuts are merged by the set.
      if (m_commands.ContainsKey(command.Name))
        throw new ArgumentException("Command with name \"" + command.Name + "\" is already registered.", "command");
      var keys = shortcuts.ToHashSet();
      foreach (var shortcut in keys)
        if (shortcut == Keys.None)
          throw new ArgumentException(string.Format("Invalid shortcut \"{0}\".", shortcut), "shortcuts");

      m_commands.Add(command.Name, command);
      foreach (var key in keys)
      {
        var commands = m_shortcuts.TryGetValueDefault(key, null);
        if (commands == null)
          m_shortcuts[key] = commands = new List<IUICommand>();
        commands.Add(command);
      }
    }

    /// <summary>
    /// Removes the comand from the list if it has been previously registered via <see cref="RegisterCommand"/> method.
    /// </summary>
    /// <param name="command">The command instance</param>
    /// <returns>Returns true if command is successfully removed and false if the specified command is not in the collection</returns>
    public bool RemoveCommand(IUICommand command)
    {
      Guard.ArgumentNotNull(command, "command");
      // Shortcut entries left with no commands are collected and removed after the loop, because
      // removing them while enumerating the dictionary would throw.
      if (m_commands.Remove(command.Name))
      {
        var forDelete = new List<Keys>();
        foreach (var i in m_shortcuts)
          if (i.Value.Remove(command) && i.Value.Count == 0)
            forDelete.Add(i.Key);
        foreach (var i in forDelete)
          m_shortcuts.Remove(i);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Gets shortcut keys of the command with the specified name
    /// </summary>
    /// <param name="commandName">The command name</param>
    /// <returns>The list of the object type Keys</returns>
    public IList<Keys> GetCommandShortcuts(string commandName)
    {
      Guard.ArgumentNotNull(commandName, "commandName");
      // An unknown name throws KeyNotFoundException here, unlike the indexer, which returns null.
      return GetCommandShortcuts(m_commands[commandName]);
    }

    /// <summary>
    /// Gets shortcut keys of the specified command
    /// </summary>
    /// <param name="command">The command instance</param>
    /// <returns>The list of the object type Keys</returns>
    public IList<Keys> GetCommandShortcuts(IUICommand command)
    {
      Guard.ArgumentNotNull(command, "command");
      return m_shortcuts.Where(i => i.Value.Contains(command)).Select(i => i.Key).ToList();
    }
  }
}
