/*
 * Contract for a UI that follows a SynchronizationTask. The task is handed over through
 * AssignTask. SetStatus passes the status, whether cancelling is allowed, a text and a progress
 * value. GetScale lets the UI supply the task's scale.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Vici.Core;
using System.Collections.Immutable;
using Xfinium.Pdf.Graphics;
using Vici.CoolStorage;
using Polly;
using Polly.Timeout;
using Polly.Retry;
using Polly.Wrap;




namespace Dallatix.Core.Network
{
    public interface ISynchronizationTaskUI
    {
        void AssignTask(SynchronizationTask pSynchronizationTask);
        void SetStatus(SynchronizationTask.SynchronizationTaskStatus pSynchronizationTaskStatus, bool pCanCancel, string pText, float pProgressValue);
        SynchronizationTask.SynchronizationTaskScale GetScale();
    }
}
