/*
 * Wraps an ActionManager to give the business layer undo and redo. Callers either register a
 * do/undo delegate pair or run a block of work inside a transaction, and listeners on
 * ReflushUndoState are told afterwards so they can re-query CanUndo and CanRedo. beginTransaction
 * and endTransaction must be called in pairs around grouped work. Undo, Redo and the manual
 * transaction pair raise no event.
 */
using Business.BusinessModel.Undo;
using Business.BusinessModel.Undo.Actions;
using System;

namespace Business.BusinessModel
{
    public class MMUndoManager
    {
        public delegate void UndoMGEventHandler(MMUndoManager mg);
        public event UndoMGEventHandler ReflushUndoState;
        public MMUndoManager()
        {
            try
            {
                actionManager = new ActionManager();
            }
            catch (Exception ex)
            {
                // A construction failure is published as an error message on the shared event
                // aggregator and then rethrown, so the caller still sees it.
                Infrastucture.EventNames.TrackedMessage msg = new Infrastucture.EventNames.TrackedMessage(this.GetType().FullName, Infrastucture.EventNames.MessageType.Error, ex);
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendMessageEvent>().Publish(msg);
                throw;
            }
        }
        private ActionManager actionManager;

        public void RunAndRegisterUndoAction(Action action, Action undoAction)
        {
            // Both delegates travel together as one recorded action; the event is raised only
            // after recording returns.
            CallMethodAction cma = new CallMethodAction(action, undoAction);
            actionManager.RecordAction(cma);
            if (ReflushUndoState != null)
            {
                ReflushUndoState(this);
            }
        }

        /// <summary>
        /// If the action throws, the transaction is still committed before the exception goes on.
        /// </summary>
        public void runActionInUndoTransaction(Action action)
        {
            actionManager.CreateTransaction();
            try
            {
                action();
            }
            finally
            {
                actionManager.CommitTransaction();
            }
            // The finally block does not swallow the exception, so a throwing action skips this
            // notification.
            if (ReflushUndoState != null)
            {
                ReflushUndoState(this);
            }
        }

        public void beginTransaction()
        {
            actionManager.CreateTransaction();
        }

        public void endTransaction()
        {
            actionManager.CommitTransaction();
        }

        public void Undo()
        {
            actionManager.Undo();
        }

        public void Redo()
        {
            actionManager.Redo();
        }

        public bool CanUndo()
        {
            return actionManager.CanUndo;
        }

        public bool CanRedo()
        {
            return actionManager.CanRedo;
        }
    }
}
