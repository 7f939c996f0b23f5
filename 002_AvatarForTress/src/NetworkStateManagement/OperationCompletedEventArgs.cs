/*
 * Carries the IAsyncResult of a finished asynchronous operation to event handlers. The constructor
 * sets it and the property can replace it.
 */
using System;

namespace NetworkStateManagement
{
    class OperationCompletedEventArgs :EventArgs
    {
        private IAsyncResult asyncResult;

        public IAsyncResult AsyncResult
        {
            get { return asyncResult; }
            set { asyncResult = value; }
        }

        public OperationCompletedEventArgs(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
        }



    }
}
