/*
 * Holds a do and an undo delegate; either may be null, and then that direction does nothing.
 */
using System;

namespace Business.BusinessModel.Undo.Actions
{
    /// <summary>
    /// 一个可撤消的操作：execute 做，unexecute 撤消
    /// </summary>
    public class CallMethodAction
    {
        private readonly Action _execute;
        private readonly Action _unexecute;

        public CallMethodAction(Action execute, Action unexecute)
        {
            _execute = execute;
            _unexecute = unexecute;
        }

        public void Execute()
        {
            _execute?.Invoke();
        }

        public void UnExecute()
        {
            _unexecute?.Invoke();
        }
    }
}
