namespace ELMEVEX.DMS
{
    using System;
    using ELMEVEX.DataStructures;

    /// <summary>
    /// Обработчик документа. Открывает новую сессию работы с документом.
    /// 
    /// Этот интерфейс используется как контролер запуска сессий.
    /// Объект запустивший сессию будет обязан ее и завершить.
    /// </summary>
    public interface IDocumentProcessor
    {
        /// <summary>
        /// Событие вызывается когда сессия открыта
        /// </summary>
        event EventHandler<EventArgs<IDocumentProcessorSession>> SessionOpened;

        /// <summary>
        /// Raised when a session is closed.
        /// </summary>
        event EventHandler<EventArgs<IDocumentProcessorSession>> SessionClosed;

        /// <summary>
        /// Тип интерфейса обработчика документа
        /// </summary>
        DocumentProcessorGuiType GuiType { get; }

        /// <summary>
        /// Sessions of this processor that are open now.
        /// </summary>
        IDocumentProcessorSession[] ActiveSessions { get; }
    }

    /// <summary>
    /// Запущенная сессия которая взяу на себя обработку документа
    /// </summary>
    public interface IDocumentProcessorSession : IDisposable 
    {
        /// <summary>
        /// Содержит информацию открыта ли обработка документа
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Закрывается обработка документа
        /// </summary>
        void Close();
    }
}
