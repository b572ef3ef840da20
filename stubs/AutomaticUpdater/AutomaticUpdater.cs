// Stand-in for the wyDay AutomaticUpdater control (a commercial, Windows-only self-updater). It has no update
// client or server behind it: a check never finds an update, UpdateStepOn stays Nothing and
// ReadyToBeInstalled is never raised.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace wyDay.Controls
{
    public enum UpdateType { Automatic, CheckAndDownload, OnlyCheck, DoNothing }

    public enum UpdateStepOn { Nothing, Checking, DownloadingUpdate, ExtractingUpdate, UpdateReadyToInstall, UpdateAvailable, UpdateDownloaded, UpdateExtracted }

    public class AutomaticUpdater : Control, ISupportInitialize
    {
        public Form ContainerForm { get; set; }
        public string GUID { get; set; }
        public string wyUpdateCommandline { get; set; }
        public UpdateType UpdateType { get; set; }
        public UpdateStepOn UpdateStepOn { get; private set; } = UpdateStepOn.Nothing;
        public bool KeepHidden { get; set; }

        public event EventHandler ReadyToBeInstalled;

        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>Starts a check; with no update source nothing is found, so it reports false.</summary>
        public bool ForceCheckForUpdate()
        {
            return false;
        }

        /// <summary>Nothing is ever downloaded, so there is nothing to install.</summary>
        public void InstallNow() { }
    }
}
