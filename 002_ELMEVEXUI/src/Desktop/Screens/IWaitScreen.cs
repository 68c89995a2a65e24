/*
 * Declares a disposable wait screen with a target object and explicit Show and Close calls.
 */
using System;

namespace ELMEVEX.UI.Desktop.Screens {

  public interface IWaitScreen: IDisposable {

    void Show();

    void Close();

    object Target { get; set; }

  }

}
