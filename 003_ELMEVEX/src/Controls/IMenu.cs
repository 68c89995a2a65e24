using System.Drawing;

namespace ELMEVEX.Controls
{
    /// <summary>
    /// Handler signature for scroll requests. The argument tells which scroll button, Top or
    /// Bottom, asked for the move. With no access modifier this delegate is internal, which it must
    /// be, because its parameter type is internal.
    /// </summary>
    delegate void ScrollMove(ScrollButton e);

    /// <summary>
    /// The two scroll buttons of a menu, at the start and end of the item list. Internal, so only
    /// usable inside this assembly.
    /// </summary>
    internal enum ScrollButton
    {
        /// <summary>
        /// 滚动按钮，上
        /// </summary>
        Top,

        /// <summary>
        /// 滚动按钮，下
        /// </summary>
        Bottom
    }

    /// <summary>
    /// 菜单项的动作类型
    /// </summary>
    public enum ItemMode
    {
        /// <summary>
        /// 点击项
        /// </summary>
        Click,

        /// <summary>
        /// 校验不是，直接设置Checked属性值，可以用于批量设置菜单项的值
        /// </summary>
        Check,

        /// <summary>
        /// 单选菜单项(绝对选中)
        /// </summary>
        RadioButton,

        /// <summary>
        /// 单选菜单项(允许不选中)
        /// </summary>
        RadioButtonNone,

        /// <summary>
        /// 禁用项
        /// </summary>
        Disabled,

        /// <summary>
        /// 预览项
        /// </summary>
        Preview
    }

    /// <summary>
    /// 菜单项事件
    /// </summary>
    public delegate void MenuItemEventHandler(MenuItem item);

    /// <summary>
    /// 图片按钮状态
    /// </summary>
    public enum ImageButtonState
    {
        /// <summary>
        /// 正常，鼠标放开
        /// </summary>
        Normal,

        /// <summary>
        /// 不可用
        /// </summary>
        Unable,

        /// <summary>
        /// 鼠标移动，进入
        /// </summary>
        MouseEnter,

        /// <summary>
        /// 鼠标按下
        /// </summary>
        MouseDown,

    }

    /// <summary>
    /// 滚动按钮位置
    /// </summary>
    public enum MenuScrollButtonEdgeStyle
    {
        /// <summary>
        /// 只在左边(上方)
        /// </summary>
        OnlyLeft,

        /// <summary>
        /// 只在右方(下方)
        /// </summary>
        OnlyRight,

        /// <summary>
        /// 都存在
        /// </summary>
        Both
    }

    /// <summary>
    /// 菜单风格
    /// </summary>
    public enum MenuStyle
    {
        /// <summary>
        /// 混合模式
        /// </summary>
        Both,

        /// <summary>
        /// 左模式
        /// </summary>
        Left,

        /// <summary>
        /// 右模式
        /// </summary>
        Right,
    }

    /// <summary>
    /// 菜单界面接口
    /// </summary>
    internal interface IMenu
    {
        /// <summary>
        /// 菜单模式
        /// </summary>
        MenuMode MenuMode { get; set;}

        /// <summary>
        /// 菜单项风格
        /// </summary>
        MenuItemStyle ItemsStyle { get; }

        /// <summary>
        /// 边框颜色
        /// </summary>
        Color BorderColor { get; set; }

        /// <summary>
        /// 调整菜单项位置
        /// </summary>
        void ResizeItems();
    }
}
