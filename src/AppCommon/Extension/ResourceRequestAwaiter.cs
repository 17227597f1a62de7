using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Seldalia.AppCommon.Extension
{
    /// <summary>
    /// Resumes on the request's completed event; the result is the loaded asset, null when
    /// nothing was found at the path.
    /// </summary>
    public class ResourceRequestAwaiter : INotifyCompletion
    {
        private ResourceRequest TargetResourceRequest { get; set; }

        public bool IsCompleted => TargetResourceRequest.isDone;

        public ResourceRequestAwaiter(ResourceRequest resourceRequest)
        {
            TargetResourceRequest = resourceRequest;
        }

        public void OnCompleted(Action continuation)
        {
            TargetResourceRequest.completed += _ => continuation();
        }

        public UnityEngine.Object GetResult()
        {
            return TargetResourceRequest.asset;
        }
    }
}
