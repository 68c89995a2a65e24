/*
 * Declares generic handler delegates for work and completion events, typed by SmartDoWorkEventArgs
 * and SmartRunWorkerCompletedEventArgs.
 */
using System;
using System.ComponentModel;
using ELMEVEX.Threading;

namespace ELMEVEX.Forms
{
    public delegate void SmartDoWorkEventHandler<T, R>(object sender, SmartDoWorkEventArgs<T, R> e);

    public delegate void SmartRunWorkerCompletedEventHandler<T>(object sender, SmartRunWorkerCompletedEventArgs<T> e);
}
