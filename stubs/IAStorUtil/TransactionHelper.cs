// Stand-in for IAStorUtil.TransactionHelper (outside helper assembly): runs one model-update transaction at a time.
using System;

namespace IAStorUtil
{
    public static class TransactionHelper
    {
        private static readonly object mTransactionLock = new object();

        /// <summary>
        /// Runs the action as one unit: no other transaction runs until it ends. It runs on the
        /// caller's thread (the dispatcher's, for SystemDataViewModel), because the action changes
        /// collections bound to the UI.
        /// </summary>
        public static void RunTransactionAsync(Action action)
        {
            if (action == null)
            {
                return;
            }
            lock (mTransactionLock)
            {
                action();
            }
        }
    }
}
