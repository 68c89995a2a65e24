/*
 * Binds a command to one parameter, an optional invoke context and a shortcut, and runs it with
 * user feedback. The status is asked of the command at most once and cached. An unavailable status
 * shows a warning, a prompt message needs Yes before running, and failures are reported instead of
 * thrown.
 */
using System;
using System.Windows.Forms;

namespace ELMEVEX.UI
{
  public class UICommandContext
  {
    public IUICommand Command { get; }
    public object Parameter { get; }
    public object InvokeContext { get; }
    public IUICommandStatus Status
    {
      get
      {
        // A null from GetStatus is replaced by AvailableStatus; a status passed to the constructor
        // skips the query entirely.
        if (_status == null)
        {
          _status = Command.GetStatus(Parameter) ?? UICommandStatus.AvailableStatus;
        }
        return _status;
      }
    }

    public Keys Shortcut { get; }

    #region Methods & execution

    public UICommandContext(
      IUICommand command, 
      object parameter,
      object invokeContext = null, 
      IUICommandStatus status = null, 
      Keys shortcut = Keys.None)
    {
      Utils.Guard.ArgumentNotNull(command, "command");
      Utils.Guard.ArgumentNotNull(parameter, "parameter");

      _status = status;
      Command = command;
      Parameter = parameter;
      InvokeContext = invokeContext;
      Shortcut = shortcut;
    }

    public bool Execute()
    {
      var status = Status;
      if (!status.Available)
      {
        var message = status.UnavailableReason != null ? status.UnavailableReason.Reason : "Method is unavailable.";
        UserMessageHelper.ShowMessage(InvokeContext, Data.DataStateType.Warning, message, null);
        return false;
      }
      if (!string.IsNullOrEmpty(status.ExecutePromptMessage))
      {
        if (MessageBox.Show(status.ExecutePromptMessage, Core.Resources.Names.Warning, MessageBoxButtons.YesNo) != DialogResult.Yes)
        {
          return false;
        }
      }

      // OperationCanceledException is caught before the general handler, so a cancelled command
      // returns false without showing a message.
      try
      {
        Command.Execute(Parameter);
      }
      catch (System.OperationCanceledException)
      {
        return false;
      }
      catch (Exception error)
      {
        UserMessageHelper.ShowException(InvokeContext, error);
        return false;
      }
      return true;
    }

    #endregion


    #region Private members

    private IUICommandStatus _status;

    #endregion
  }
}
