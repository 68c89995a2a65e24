/*
 * Keeps a registry of UI commands indexed by unique name and by key shortcut, where one shortcut
 * may map to several commands. Registration validates everything before touching either
 * dictionary, so a rejected call leaves the registry unchanged. Removal deletes the name entry and
 * strips the command from every shortcut list. Lookups by name, shortcut or type give null or
 * empty results for unknown keys, while GetCommandShortcuts by name throws. A shared empty manager
 * serves as a null object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.Inputs;
using ELMEVEX.Utils;

namespace ELMEVEX.UI
{
	public class UICommandManager : IUICommandManager
	{
		private readonly Dictionary<string, IUICommand> m_commands = new Dictionary<string, IUICommand>();
		private readonly IDictionary<KeyShortcut, IList<IUICommand>> m_shortcuts = new Dictionary<KeyShortcut, IList<IUICommand>>();

		public ICollection<IUICommand> Commands
		{
			get { return m_commands.Values; }
		}

		public IUICommand this[string commandName]
		{
			get
			{
				Guard.ArgumentNotNullOrEmpty(commandName, nameof(commandName));
				return m_commands.TryGetValueDefault(commandName, null);
			}
		}

		public IEnumerable<IUICommand> this[KeyShortcut commandShortcut]
		{
			get
			{
				// None is not a real key and is rejected here; RegisterCommand never stores
				// commands under it.
				if (commandShortcut == KeyShortcut.None)
					throw new ArgumentException();

				IList<IUICommand> shortcuts = m_shortcuts.TryGetValueDefault(commandShortcut, null);
				if (shortcuts == null)
					return Enumerable.Empty<IUICommand>();
				return shortcuts.AsEnumerable();
			}
		}

		public IEnumerable<IUICommand> this[Type commandType]
		{
			get
			{
				Guard.ArgumentNotNull(commandType, nameof(commandType));
				// The Where is deferred, so the filter runs against the live Values collection
				// each time the result is enumerated, and commands registered later are included.
				return this.Commands.Where(x => commandType.GetTypeInfo().IsAssignableFrom(x.GetType().GetTypeInfo()));
			}
		}

		public void Execute(string commandName, object parameter)
		{
			Guard.ArgumentNotNullOrEmpty(commandName, nameof(commandName));
			IUICommand command = this[commandName];
			// An unknown name is ignored silently, and a command whose status is unavailable is
			// not run.
			if (command == null)
				return;
			if (command.CanExecute(parameter))
				command.Execute(parameter);
		}

		public IUICommandStatus GetCommandStatus(string commandName, object parameter)
		{
			IUICommand command = this[commandName];
			if (command == null)
				return UICommandStatus.UnavailableHiddenStatus;
			return command.GetStatus(parameter);
		}

		public void RegisterCommand(IUICommand command, params KeyShortcut[] shortcuts)
		{
			Guard.ArgumentNotNull(command, nameof(command));
			Guard.ArgumentNotNullOrEmpty(command.Name, "command.Name");

			if (m_commands.ContainsKey(command.Name))
			{
				throw new ArgumentException("Command with name \"" + command.Name + "\" is already registered.", nameof(command));
			}

			// Duplicate shortcuts in the array collapse, so passing the same shortcut twice adds
			// the command to that shortcut's list only once.
			HashSet<KeyShortcut> shortcutHashSet = shortcuts.ToHashSet();
			foreach (KeyShortcut shortcut in shortcutHashSet)
			{
				if (shortcut == KeyShortcut.None)
				{
					throw new ArgumentException(string.Format("Invalid shortcut \"{0}\".", shortcut), nameof(shortcuts));
				}
			}

			// Both checks above must pass before this add; otherwise a bad shortcut would leave a
			// name entry without its shortcuts.
			m_commands.Add(command.Name, command);
			foreach (KeyShortcut shortcut in shortcutHashSet)
			{
				var commandList = m_shortcuts.TryGetValueDefault(shortcut, null);
				if (commandList == null)
				{
					commandList = new List<IUICommand>();
					m_shortcuts[shortcut] = commandList;
				}

				commandList.Add(command);
			}
		}

		public bool RemoveCommand(IUICommand command)
		{
			Guard.ArgumentNotNull(command, nameof(command));

			if (m_commands.Remove(command.Name))
			{
				// Keys are collected and removed in a second loop because removing from a
				// Dictionary while enumerating it throws InvalidOperationException.
				List<KeyShortcut> shortcutsToRemove = new List<KeyShortcut>();
				foreach (var shortcut in m_shortcuts)
				{
					if (shortcut.Value.Remove(command) && shortcut.Value.Count == 0)
						shortcutsToRemove.Add(shortcut.Key);
				}
				foreach (KeyShortcut shortcut in shortcutsToRemove)
				{
					m_shortcuts.Remove(shortcut);
				}
				return true;
			}
			return false;
		}

		public IList<KeyShortcut> GetCommandShortcuts(string commandName)
		{
			Guard.ArgumentNotNull(commandName, nameof(commandName));
			// The dictionary indexer throws KeyNotFoundException for an unregistered name, unlike
			// this[string], which returns null.
			return GetCommandShortcuts(m_commands[commandName]);
		}

		public IList<KeyShortcut> GetCommandShortcuts(IUICommand command)
		{
			Guard.ArgumentNotNull(command, nameof(command));
			// Scans every shortcut list, so the cost grows with the number of registered
			// shortcuts.
			return m_shortcuts.Where(i => i.Value.Contains(command)).Select(i => i.Key).ToList();
		}

		/// <summary>
		/// A shared instance whose members return empty collections or null; its shortcut indexer,
		/// unlike the real one, does not reject None.
		/// </summary>
		internal static readonly IUICommandManager Empty = new EmptyCommandManager();

		private class EmptyCommandManager : IUICommandManager
		{
			public ICollection<IUICommand> Commands { get; } = new IUICommand[0];

			IEnumerable<IUICommand> IUICommandManager.this[KeyShortcut commandShortcut]
			{
				get
				{
					yield break;
				}
			}

			IEnumerable<IUICommand> IUICommandManager.this[Type commandType]
			{
				get
				{
					yield break;
				}
			}

			IUICommand IUICommandManager.this[string commandName]
			{
				get
				{
					return null;
				}
			}

			public IList<KeyShortcut> GetCommandShortcuts(string commandName)
			{
				return new KeyShortcut[0];
			}

			public IList<KeyShortcut> GetCommandShortcuts(IUICommand command)
			{
				return new KeyShortcut[0];
			}
		}
	}
}
