/*
 * Builds a WinForms context menu from UI commands. The Fill overloads wrap commands in
 * UICommandContext objects, filter them by section, and turn each command's group path into a tree
 * of group and command nodes. That tree then becomes nested ToolStripMenuItems in one
 * ContextMenuStrip that the generator owns. Generate adds separators and returns that same strip.
 * Every Fill call adds to the strip built by earlier calls, so Generate should come after the last
 * Fill. Clicking an item runs its command through CommandExecutor when one is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.DataStructures;
using ELMEVEX.UI;

namespace ELMEVEX.UI.Forms.Helpers {
  /// <summary>
  /// Section filters applied in Fill. An ignored section always skips the command. Once any
  /// included section is listed, commands with a null section are skipped as well.
  /// </summary>
  public class ContextMenuGenerator {
    public ICollection<string> IncluedSections { get; } = new HashSet<string>();
    public ICollection<string> IgnoredSections { get; } = new HashSet<string>();

    public Action<UICommandContext> CommandExecutor { get; set; }

    /// <summary>
    /// One node of the command tree. Group nodes leave CommandContext null, and code below uses
    /// that null to tell groups from commands.
    /// </summary>
    class CommandMenuItem {
      public string Id { get; set; }
      public string ParentId { get; set; }
      public string DisplayName { get; set; }
      public UICommandContext CommandContext { get; set; }
    }

    /// <summary>
    /// Created once per generator. Every Fill adds to it, and Generate returns this same instance
    /// each time.
    /// </summary>
    ContextMenuStrip ContextMenu { get; } = new ContextMenuStrip();

    public ContextMenuStrip Generate() {
      CheckSeparators(ContextMenu.Items);
      return ContextMenu;
    }

    void CheckSeparators(ToolStripItemCollection items) {
      // Walks each level bottom-up so that inserting at i + 1 leaves the indices still to visit
      // unchanged. A separator goes between a command and a group, or between two commands whose
      // sections differ.
      // Separators from an earlier pass are dropped so that each pass starts from commands and groups only.
      for (int i = items.Count - 1; i >= 0; i--) {
        if (items[i] is ToolStripSeparator) {
          items.RemoveAt(i);
        }
      }
      // Walks back from the last item: each item is compared with the one below it, which has
      // already been visited.
      var previousTag = items.Count > 0 ? items[items.Count - 1].Tag as UICommandContext : null;
      var lastItem = items.Count > 0 ? items[items.Count - 1] as ToolStripMenuItem : null;
      // The loop below starts at Count - 2, so the last item's submenu is handled here.
      if (lastItem != null && lastItem.DropDownItems.Count > 0) {
        CheckSeparators(lastItem.DropDownItems);
      }
      for (int i = items.Count - 2; i >= 0; i--) {
        // The cast relies on the earlier removal pass: only menu items are left at this level.
        var item = (ToolStripMenuItem)items[i];
        var tag = item.Tag as UICommandContext;
        // A separator goes in when exactly one of the two is a group, or when both are commands
        // with different sections. With sections "A", "A", "B" a single separator lands before
        // "B". Two adjacent groups get none.
        if ((previousTag != null) != (tag != null) || previousTag != null && previousTag.Command.Section != tag.Command.Section) {
          items.Insert(i + 1, new ToolStripSeparator());
        }
        previousTag = tag;
        if (item.DropDownItems.Count > 0) {
          CheckSeparators(item.DropDownItems);
        }
      }
    }

    /// <summary>
    /// Gives each command the first shortcut the manager reports, or the default Keys value when
    /// there is none.
    /// </summary>
    public void Fill(IUICommandManager commandManager, object parameter, object invokeContext) {
      this.Fill(commandManager.Commands.Select(x => new UICommandContext(x, parameter, invokeContext, x.GetStatus(parameter), commandManager.GetCommandShortcuts(x).FirstOrDefault())));
    }

    /// <summary>
    /// Contexts built here carry no shortcut.
    /// </summary>
    public void Fill(IEnumerable<IUICommand> commands, object parameter, object invokeContext) {
      this.Fill(commands.Select(x => new UICommandContext(x, parameter, invokeContext, x.GetStatus(parameter))));
    }

    public void Fill(IEnumerable<UICommandContext> commands) {
      // An empty sequence leaves the menu untouched.
      if (!commands.Any()) {
        return;
      }

      var items = new List<CommandMenuItem>();
      var allParents = new HashSet<string>();
      foreach (var command in commands) {
        var section = command.Command.Section;
        if (section != null && this.IgnoredSections.Contains(section)) {
          continue;
        }
        if (this.IncluedSections.Count > 0 && (section == null || !this.IncluedSections.Contains(section))) {
          continue;
        }
        var groups = command.Command.GetGroupDisplayName(command.Parameter) ?? Boxes.EmptyStringArray;
        for (int i = 0; i < groups.Count; i++) {
          // For groups ["Edit", "Advanced"], the ids are "GroupEdit" and "GroupEdit/Advanced", and
          // the second node's parent is "GroupEdit". The allParents set keeps a group node that
          // several commands share from being added twice.
          string id = i == 0 ? groups[i] : string.Join("/", groups.Take(i + 1));
          string fullId = "Group" + id;
          string parentFullId = i == 0 ? null : "Group" + string.Join("/", groups.Take(i));
          if (allParents.Add(fullId)) {
            items.Add(new CommandMenuItem { Id = fullId, ParentId = parentFullId, DisplayName = groups[i] });
          }
        }
        // The command's parent is its full group path, so it hangs under the deepest group node.
        // With no groups it becomes a root.
        items.Add(new CommandMenuItem { Id = "Command" + command.Command.Name, ParentId = groups.Count > 0 ? "Group" + string.Join("/", groups) : null, DisplayName = command.Command.GetDisplayName(command.Parameter), CommandContext = command});
      }

      var commandTree = items.FromList(x => x.Id, x => x.ParentId);

      this.Fill(commandTree);
    }

    void Fill(IList<Tree<CommandMenuItem>> commandTree) {
      var childs = new Stack<Tuple<ToolStripItemCollection, TreeNode<CommandMenuItem>>>();
      // Roots are sorted as groups, then commands without a section, then sectioned commands by
      // section and name, both descending. The stack reverses this order, so the menu shows
      // sectioned commands first (section and name ascending), then unsectioned commands, then
      // groups.
      foreach (var child in commandTree.Select(x => x.Root).OrderBy(x => x.Value.CommandContext != null).ThenBy(x => x.Value.CommandContext?.Command.Section != null).ThenByDescending(x => x.Value.CommandContext?.Command.Section).ThenByDescending(x => x.Value.DisplayName)) {
        childs.Push(Tuple.Create(this.ContextMenu.Items, child));
      }
      // Each popped node's children are pushed onto its own DropDownItems collection, so every
      // level keeps the order set by the sort.
      while (childs.Count > 0) {
        var t = childs.Pop();
        var parent = t.Item1;
        var o = t.Item2;
        var commandContext = o.Value.CommandContext;
        var item = new ToolStripMenuItem(o.Value.DisplayName) { Tag = o.Value?.CommandContext };
        parent.Add(item);
        if (commandContext != null) {
          item.Click += MenuItem_Click;
          item.Image = commandContext.Command.GetImage(16, commandContext.Parameter) as Image;
          item.Enabled = commandContext.Status.Available;
          if (commandContext.Shortcut != Keys.None) {
            item.ShortcutKeys = commandContext.Shortcut;
          }
          if (commandContext.Status.UnavailableReason != null) {
            // With a non-empty Solution the tooltip reads Reason, a newline, then Solution.
            // Otherwise it is just Reason.
            item.ToolTipText = string.IsNullOrEmpty(commandContext.Status.UnavailableReason.Solution) ? commandContext.Status.UnavailableReason.Reason : commandContext.Status.UnavailableReason.Reason + "\n" + commandContext.Status.UnavailableReason.Solution;
          }
        }
        foreach (var child in o.Childs.OrderBy(x => x.Value.CommandContext != null).ThenBy(x => x.Value.CommandContext?.Command.Section != null).ThenByDescending(x => x.Value.CommandContext?.Command.Section).ThenByDescending(x => x.Value.DisplayName)) {
          childs.Push(Tuple.Create(item.DropDownItems, child));
        }
      }
    }

    void MenuItem_Click(object sender, EventArgs e) {
      var item = sender as ToolStripMenuItem;
      if (item == null) {
        return;
      }
      var command = item.Tag as UICommandContext;
      if (command == null) {
        return;
      }
      // A caller-supplied executor replaces the context's own Execute.
      if (this.CommandExecutor != null) {
        this.CommandExecutor(command);
      } else {
        command.Execute();
      }
    }
  }
}
