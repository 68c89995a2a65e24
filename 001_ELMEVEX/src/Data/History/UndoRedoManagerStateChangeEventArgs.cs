/*
 * Declares the handler for undo/redo manager state events and the reasons a state change is
 * raised, from data edits to undo and redo.
 */
namespace ELMEVEX.Data.History
{
    using System.Collections.Concurrent;

    public delegate void UndoRedoManagerStateChangeEventHandler(object sender, UndoRedoManagerStateEventArgs e);

    public enum UndoRedoManagerStateChangeReason : int
    {
        DataChanged,
        Commit,
        Rollback,
        Reset,
        SetUncommitted,
        Undo,
        Redo
    }
}
