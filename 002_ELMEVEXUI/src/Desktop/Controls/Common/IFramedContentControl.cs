/*
 * Exposes the control placed inside a frame, read-only.
 */
namespace ELMEVEX.UI.Desktop.Controls.Common {
    public interface IFramedContentControl {

        object Content { get; }
    }
}
