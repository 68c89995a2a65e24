/*
 * Declares contracts for moving a list item or a tree node before, after or as a child of another,
 * each with a CanArrange check alongside Arrange. Also declares saving, restoring and resetting
 * object state through a stream, and exposing a settable ModelState.
 */
namespace ELMEVEX.ComponentModel
{
    using ELMEVEX.Data;
    using System.IO;

    public interface IListArrangeSupport
    {
        bool CanArrange(ListArrangeOperation operation, object arrangingItem, object item);
        bool Arrange(ListArrangeOperation operation, object arrangingItem, object item);
    }

    public interface INodeArrangeSupport
    {
        bool CanArrange(ListArrangeOperation operation, object item);
        bool Arrange(ListArrangeOperation operation, object item);
    }

    public interface IObjectState
    {
        void SaveState(Stream stream);
        bool RestoreState(Stream stream);
        void ResetState();
    }

    public interface IModelStatePresenter
    {
        ModelState ModelState { get; set; }
    }

    public enum ListArrangeOperation : int
    {
        MoveBefore,
        MoveAfter,
        MoveAsChild
    }
}
