/*
 * Static window helpers for dynamic views. One part is a global font size offset that updates
 * Navigator's default font and every open form. Another finds which DynamicViewSection holds a
 * control. The rest is keyboard handling: ProcessWindowCmdKey handles closing, font zoom, section
 * command shortcuts and a debug-only control inspector, and ProcessWindowCmdKeyAfter turns Enter
 * into Tab.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX;
using ELMEVEX.UI.Desktop.Screens;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Forms.Helpers {
  public static class DynamicWindowHelper {
    public static event EventHandler FontDeltaChanged;
    static readonly KeysConverter s_keysConverter = new KeysConverter();

    public static bool EnabledFontDeltaShortcuts { get; set; }
    static int s_fontDelta;
    public static int FontDelta {
      get => s_fontDelta;
      set {
        // The value is passed through ValueToRange with bounds -2 and 4 first. A value equal to
        // the current one returns early and raises no event.
        value = value.ValueToRange(-2, 4);
        if (s_fontDelta == value) {
          return;
        }
        s_fontDelta = value;
        var defaultFont = ELMEVEX.Forms.Navigator.DefaultFont;
        // The size is always rebuilt from the 8.25 base, not from the current font. A delta of 2
        // gives 10.25.
        defaultFont = new System.Drawing.Font(defaultFont.FontFamily, 8.25f + FontDelta);
        ELMEVEX.Forms.Navigator.DefaultFont = defaultFont;
        foreach (Form openedForm in Application.OpenForms) {
          // Исключить показ Звездочек прогресса при оптимизации в связи с невозможностью масштабирования
          if (openedForm is IExecutionPlanProgressScreen) {
            continue;
          }
          openedForm.Font = defaultFont;
        }
        FontDeltaChanged?.Invoke(null, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Returns null when no ancestor of the control is an IDynamicViewContainer.
    /// </summary>
    public static DynamicViewSection FindSection(Control control) {
      var managerContainer = control.GetRecursive(x => x.Parent).FirstOrDefault(x => x is IDynamicViewContainer) as IDynamicViewContainer;
      if (managerContainer == null) {
        return null;
      }
      return FindSection(managerContainer.Manager, control);
    }

    private static DynamicViewSection FindSection(DynamicViewManager manager, Control control) {
      var parents = control.GetRecursive(x => x.Parent).ToList();
      var sections = manager.Root.GetRecursive(x => x.Sections).Where(x => x.View != null).ToList();
      DynamicViewSection section = null;
      // Parents are checked from nearest to farthest. The first whose control is some section's
      // View.Content picks that section. Sections are scanned from the end, so a later one wins a
      // tie. When nothing matches, the root section is used.
      for (int i = 0; i < parents.Count && section == null; i++) {
        for (int j = sections.Count - 1; j >= 0; j--) {
          if (parents[i] == sections[j].View.Content) {
            section = sections[j];
            break;
          }
        }
      }
      if (section == null) {
        section = manager.Root;
      }
      return section;
    }

    public static bool ProcessWindowCmdKey(Control control, DynamicViewManager manager, Keys keyData) {
      var modifiers = keyData & Keys.Modifiers;
      var hasModifier = modifiers != Keys.None;
      var keyCode = keyData & Keys.KeyCode;
      if (control is Form) {
        var form = (Form)control;
        // Escape closes the form only if another form is open and this form is not the first in
        // Application.OpenForms.
        if (keyData == Keys.Escape && form.IsHandleCreated && Application.OpenForms.Count > 1 && Application.OpenForms[0] != form) {
          form.Close();
          return true;
        }
        if (EnabledFontDeltaShortcuts && modifiers == Keys.Control) {
          if (keyCode == Keys.D0 || keyCode == Keys.OemMinus || keyCode == Keys.Oemplus) {
            // Ctrl+0 resets the delta, Ctrl+Minus lowers it by one and Ctrl+Plus raises it by one.
            // FontDelta's setter enforces the bounds.
            FontDelta = keyCode == Keys.D0 ? 0 : keyCode == Keys.OemMinus ? FontDelta - 1 : FontDelta + 1;
            return true;
          }
        }
      }
      // Leaves typing keys to the focused control. Without modifiers those are Tab, Backspace and
      // keys D0 to Z. With modifiers they are a bare modifier key, Tab, and Shift with D0 to Z.
      var canHandleKeyPress = !hasModifier ?
        keyCode != Keys.Tab && keyCode != Keys.Back && (keyCode < Keys.D0 || keyCode > Keys.Z) :
        (keyCode != Keys.None && keyCode != Keys.ControlKey && keyCode != Keys.ShiftKey && keyCode != Keys.Menu) &&
        keyCode != Keys.Tab &&
        !(modifiers == Keys.Shift && keyCode >= Keys.D0 && keyCode <= Keys.Z);
      if (canHandleKeyPress) {
        var focusedControl = Form.ActiveForm.FindFocusedControl();

        // Starts at the focused control's section and moves outward, so an inner section's
        // shortcut wins over an outer one.
        var sections = FindSection(manager, focusedControl).GetRecursive(x=>x.LogicalParent, x=>x.ViewContext);
        foreach (var section in sections) {
          var commands = section.Descriptor.Commands[keyData].ToList();
          // When several commands share the key, the first one that can execute on the section
          // model is taken, then the first one at all.
          var command = commands.Count > 1 ? commands.FirstOrDefault(x => x.CanExecute(section.Model)) ?? commands.FirstOrDefault() : commands.FirstOrDefault();
          if (command != null) {
            // The command is queued with BeginInvoke so it runs after key processing ends.
            // Returning true marks the key as handled.
            control.BeginInvoke(new Action(() => {
              manager.ExecuteCommand(manager.Root, new UICommandContext(command, section.Model, manager));
            }));
            return true;
          }
        }
      }
      // Under a debugger, F4 descends through the child under the cursor to the deepest control
      // and opens a control tree window for it. The key counts as handled even when there is no
      // form.
      if (keyData == Keys.F4 && System.Diagnostics.Debugger.IsAttached) {
        var form = control.FindForm();
        if (form != null) {
          var c = (Control)form;
          var searchControl = c.GetChildAtPoint(c.PointToClient(Cursor.Position));
          while (searchControl != null && c != searchControl) {
            c = searchControl;
            searchControl = c.GetChildAtPoint(c.PointToClient(Cursor.Position));
          }
          control.BeginInvoke(new Action(() => {
            UIManager.CreateDynamicWindow(new ControlTreeViewModel(c)).ShowDialog();
          }));
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Enter moves focus by sending Tab, except in a RichTextBox or a multiline TextBox, where it
    /// stays a newline. Errors from SendKeys are ignored, and the key still counts as handled.
    /// </summary>
    public static bool ProcessWindowCmdKeyAfter(Control control, DynamicViewManager manager, Keys keyData) {
      if (keyData == Keys.Return) {
        var c = ControllExtensions.GetFocusedControl();
        if (c != null && !(c is RichTextBox)) {
          var textBox = c as TextBox;
          if (textBox == null || !textBox.Multiline) {
            try { SendKeys.Send("{TAB}"); } catch { }
            return true;
          }
        }
      }
      return false;
    }
  }
}
