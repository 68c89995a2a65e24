using System.Windows.Forms;

namespace ELMEVEX.Forms
{
    /// <summary>
    /// 页动作
    /// </summary>
    public enum PageCloseAction
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown,

        /// <summary>
        /// 确定(Ok)
        /// </summary>
        Ok,

        /// <summary>
        /// 取消
        /// </summary>
        Cancel,
    };

    /// <summary>
    /// 页默认按钮
    /// </summary>
    public enum PageDefaultButtons : int
    {
        /// <summary>
        /// 确认
        /// </summary>
        Ok,

        /// <summary>
        /// 取消
        /// </summary>
        Cancel,

        /// <summary>
        /// 应用
        /// </summary>
        Apply
    };
}
