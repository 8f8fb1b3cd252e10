/*
 * Exercises MMUndoManager, which runs each registered action at once and keeps its paired undo
 * action. The tests cover single steps and steps grouped by a transaction.
 */
using System.Collections.Generic;
using Business.BusinessModel;
using Xunit;

public class UndoTests
{
    [Fact]
    public void UndoAndRedoARegisteredAction()
    {
        MMUndoManager manager = new MMUndoManager();
        int refreshed = 0;
        manager.ReflushUndoState += mg => refreshed++;
        List<string> names = new List<string>();

        Assert.False(manager.CanUndo());
        // The first delegate runs immediately and ReflushUndoState fires once; the second delegate
        // is kept for Undo.
        manager.RunAndRegisterUndoAction(() => names.Add("node"), () => names.Remove("node"));
        Assert.Equal(new[] { "node" }, names);
        Assert.Equal(1, refreshed);
        Assert.True(manager.CanUndo());

        // Undo moves the step onto the redo side, so afterwards CanUndo is false and CanRedo is
        // true.
        manager.Undo();
        Assert.Empty(names);
        Assert.False(manager.CanUndo());
        Assert.True(manager.CanRedo());

        manager.Redo();
        Assert.Equal(new[] { "node" }, names);
        Assert.False(manager.CanRedo());
    }

    [Fact]
    public void ActionsInATransactionUndoAsOneStep()
    {
        MMUndoManager manager = new MMUndoManager();
        List<string> names = new List<string>();
        manager.RunAndRegisterUndoAction(() => names.Add("first"), () => names.Remove("first"));

        // Between beginTransaction and endTransaction the two registrations form one step, so one
        // Undo removes both and one Redo re-adds them in order.
        manager.beginTransaction();
        manager.RunAndRegisterUndoAction(() => names.Add("second"), () => names.Remove("second"));
        manager.RunAndRegisterUndoAction(() => names.Add("third"), () => names.Remove("third"));
        manager.endTransaction();
        manager.Undo();
        Assert.Equal(new[] { "first" }, names);
        manager.Redo();
        Assert.Equal(new[] { "first", "second", "third" }, names);

        manager.runActionInUndoTransaction(() =>
        {
            manager.RunAndRegisterUndoAction(() => names.Add("fourth"), () => names.Remove("fourth"));
            manager.RunAndRegisterUndoAction(() => names.Add("fifth"), () => names.Remove("fifth"));
        });
        // runActionInUndoTransaction groups actions the same way. The first Undo drops fourth and
        // fifth, and the second Undo drops second and third, leaving only first.
        manager.Undo();
        manager.Undo();
        Assert.Equal(new[] { "first" }, names);
    }
}
