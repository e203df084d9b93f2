/*
 * Fits a UnityWebRequestAsyncOperation to C#'s awaiter pattern: IsCompleted checks isDone,
 * OnCompleted hooks the continuation to completed, and GetResult returns nothing, so results and
 * errors are read from the request itself.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine.Networking;

namespace TordeRel
{
    /// <summary>
    /// Lets a web request's operation be awaited.
    /// </summary>
    public class UnityWebRequestAwaiter : INotifyCompletion
    {
        private readonly UnityWebRequestAsyncOperation asyncOp;

        public UnityWebRequestAwaiter(UnityWebRequestAsyncOperation asyncOp)
        {
            this.asyncOp = asyncOp;
        }

        public bool IsCompleted
        {
            get { return asyncOp.isDone; }
        }

        public void OnCompleted(Action continuation)
        {
            asyncOp.completed += _ => continuation();
        }

        public void GetResult()
        {
        }
    }
}
