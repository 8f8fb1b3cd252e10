/*
 * Keeps two stacks of steps, each step a list of actions. RecordAction runs an action at once and
 * files it either in the open transaction or as a step of its own, and any new record empties the
 * redo stack. CreateTransaction and CommitTransaction must be called in pairs; only the outermost
 * pair opens and closes a step. Undo takes back the newest step, and Redo runs the newest undone
 * step again and returns it to the undo stack.
 */
using System.Collections.Generic;
using Business.BusinessModel.Undo.Actions;

namespace Business.BusinessModel.Undo
{
    /// <summary>
    /// 撤消与重做的记录。Each step is a list of actions; the actions recorded inside a
    /// transaction form one step, and transactions may nest.
    /// </summary>
    public class ActionManager
    {
        private readonly Stack<List<CallMethodAction>> _undoSteps = new Stack<List<CallMethodAction>>();
        private readonly Stack<List<CallMethodAction>> _redoSteps = new Stack<List<CallMethodAction>>();
        private List<CallMethodAction> _transaction;
        /// <summary>
        /// Counts open CreateTransaction calls; the list is made at 0→1 and pushed at 1→0.
        /// </summary>
        private int _transactionDepth;

        public bool CanUndo
        {
            get { return _undoSteps.Count > 0; }
        }

        public bool CanRedo
        {
            get { return _redoSteps.Count > 0; }
        }

        /// <summary>
        /// Runs the action and records it; a new record clears what could be redone.
        /// </summary>
        public void RecordAction(CallMethodAction action)
        {
            action.Execute();
            if (_transaction != null)
            {
                _transaction.Add(action);
            }
            else
            {
                _undoSteps.Push(new List<CallMethodAction> { action });
            }
            // Cleared even inside a transaction, before the step itself reaches the undo stack.
            _redoSteps.Clear();
        }

        public void CreateTransaction()
        {
            if (_transactionDepth++ == 0)
            {
                _transaction = new List<CallMethodAction>();
            }
        }

        public void CommitTransaction()
        {
            if (--_transactionDepth == 0)
            {
                // A transaction that recorded nothing adds no step, so CanUndo stays as it was.
                if (_transaction.Count > 0)
                {
                    _undoSteps.Push(_transaction);
                }
                _transaction = null;
            }
        }

        public void Undo()
        {
            if (!CanUndo)
            {
                return;
            }
            List<CallMethodAction> step = _undoSteps.Pop();
            // Reverse order undoes later actions before the earlier ones they may rest on; Redo
            // below keeps the original order.
            for (int i = step.Count - 1; i >= 0; i--)
            {
                step[i].UnExecute();
            }
            _redoSteps.Push(step);
        }

        public void Redo()
        {
            if (!CanRedo)
            {
                return;
            }
            List<CallMethodAction> step = _redoSteps.Pop();
            step.ForEach(action => action.Execute());
            _undoSteps.Push(step);
        }
    }
}
