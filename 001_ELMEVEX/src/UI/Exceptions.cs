namespace ELMEVEX.UI
{
    using System.Windows.Forms;

    /// <summary>
    /// Предоставляет контекстную информацию для обработчика ошибок
    /// </summary>
    public delegate void ExceptionHandlerContextResolveEventHandler(ExceptionHandlerContextResolveEventArgs e);
}
