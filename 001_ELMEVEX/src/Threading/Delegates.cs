namespace ELMEVEX.Threading
{
    /// <summary>
    /// Вызывается для отображения прогресса процесса обработки. 
    /// Процесс уже запущен и процент может быть уточнен
    /// </summary>
    /// <param name="percent">
    /// процент выполнения операции
    /// </param>
    public delegate void ProgressDelegate(double percent);

    /// <summary>
    /// Прогресс операции обработки данных
    /// </summary>
    /// <param name="totalBytes">Всего байт</param>
    /// <param name="processedBytes">Всего обработано байт</param>
    public delegate void DataProgressDelegate(long totalBytes, long processedBytes);

    /// <summary>
    /// Хранит информацию о статусе выполнения
    /// </summary>
    public enum ExecutionStatus : int
    {
        /// <summary>
        /// None comes before Pending.
        /// </summary>
        None,
        Pending,
        Executing,
        Success,
        Fail,
        Aborted
    }

    /// <summary>
    /// Whether to wait for all steps or for any one step.
    /// </summary>
    public enum ExecutionStepWaitMode : int
    {
        All = 0x00000000,
        Any = 0x00000001
    }

    /// <summary>
    /// Reports which step of how many is running.
    /// </summary>
    public delegate void IterateProgressDelegate(object userState, int totalSteps, int currentStep);
    /// <summary>
    /// Adds byte progress within the current step.
    /// </summary>
    public delegate void IterateDataProgressDelegate(object userState, int totalSteps, int currentStep, long currentStepTotalBytes, long currentStepProcessedBytes);
}
