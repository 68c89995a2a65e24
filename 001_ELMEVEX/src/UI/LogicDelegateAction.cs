using System;
using ELMEVEX.Utils;

namespace ELMEVEX.UI
{
  // This class represents logic action which executed by the delegates passed to constructor.
  public class LogicDelegateAction<T> : ILogicAction
    // Provides instance of UI Action as a generic delegate to execute method and canExecute function
    // with custom input value.
    // Classical pattern of command is implemented but using delegates(type T).
  {
    #region Members

    /// <summary>
    /// Null means the action is always executable.
    /// </summary>
    private readonly Func<T, bool> m_canExecute;
    private readonly Action<T> m_execute;

    #endregion

    #region Constructors

    // passed execute method must be valid.
    // if canExecute function is not passed then the action is always executable.
    public LogicDelegateAction(Action<T> execute, Func<T, bool> canExecute = null)
    {
      Utils.Guard.ArgumentNotNull(execute, "execute");
      m_canExecute = canExecute;
      m_execute = execute;
    }

    #endregion

    #region Methods

    // Returns the result of canExecute function for the input parameter.
    // Can be derived from this class to implement specific conditions.
    public virtual bool CanExecute(T parameter)
    {
      // always enable if no canExecute specified
      if (m_canExecute == null)
        return true;

      return m_canExecute(parameter);
    }


    // Executes the execute delegate with the input parameter.
    public virtual void Execute(T parameter)
    {
      m_execute(parameter);
    }

    #endregion

    #region Explicit implementation

    /// <summary>
    /// The casts throw InvalidCastException when the parameter is not a T, and a null parameter
    /// with a value-type T throws as well.
    /// </summary>
    bool ILogicAction.CanExecute(object parameter)
    {
      return CanExecute((T)parameter);
    }

    void ILogicAction.Execute(object parameter)
    {
      Execute((T)parameter);
    }

    #endregion
  }
}
