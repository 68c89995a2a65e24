/*
 * A control that holds one piece of content of any type.
 */
namespace ELMEVEX.UI.Desktop.Controls
{
    public interface IContentControl
    {
        object Content { get; set; }
    }
}
