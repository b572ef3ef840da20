/*
 * User-interface callbacks for a synchronization task: receiving the task, then status, cancel
 * option, text and progress updates.
 */
using System;

namespace Dallatix.Core.Network
{
    public interface ISynchronizationTaskUI
    {
        void AssignTask(SynchronizationTask pSynchronizationTask);
        void SetStatus(SynchronizationTask.SynchronizationTaskStatus pSynchronizationTaskStatus, bool pCanCancel, String pText, float pProgressValue); 
    }
}
