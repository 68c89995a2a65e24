namespace ELMEVEX.UI
{
    using System;

    /// <summary>
    /// Flags, so values may be combined.
    /// </summary>
    [Flags]
    public enum UIActionBehavior
    {
        None = 0x000,

        /// <summary>
        /// При выполнении действия применять сделанные изменения в контексте.
        /// Без установки этого флага все изменения в контексте будут отклонены.
        /// </summary>
        Apply = 0x001,

        /// <summary>
        /// При выполнении действия откатывать сделанные изменения в контексте.
        /// Без установки этого флага над контекстом будут производится изменения.
        /// </summary>
        Cancel = 0x002,

        /// <summary>
        /// При выполнении действия оставить редактор опен, но с сохраниеным контекстом.
        /// </summary>
        Ok = Apply | Cancel,

        /// <summary>
        /// Validate and ExecuteAfter sit in high bits away from Apply and Cancel.
        /// </summary>
        Validate = 0x200,

        /// <summary>
        /// Command will be executed after node (editor) is closed and 
        /// UICommandDestination will be ignored.
        /// Useful for context menus or buttons were command must be performed 
        /// afler closing View.
        /// </summary>
        ExecuteAfter = 0x400

    }
}
