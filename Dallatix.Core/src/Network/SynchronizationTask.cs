/*
 * Runs one synchronization of the local logbook, its binary fields, user files and reference
 * databases as a chain of asynchronous steps. Start begins the chain; each start method records
 * the current step and either works synchronously or issues one HTTP request through
 * PerformAsynchronousWebRequest. The callbacks end by calling StepCompleted or StepFailed, which
 * choose the next step or end the run from the task type, current step, queue contents and UI
 * scale. Negotiation responses fill queues that later steps drain one item per request. Progress
 * reaches the UI through SetStatus, and every step logs to a file truncated per task.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Dallatix.Core.DatabaseUtilities;
using Dallatix.Core.DataModels.Analysis;
using Dallatix.Core.Ralrevia;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using TinyIoC;
using Vici.CoolStorage;
using HttpClient = System.Net.Http.HttpClient;

namespace Dallatix.Core.Network
{
    /// <summary>
    /// The constructor is the only place that resets queues, counters and the request document, so
    /// a new run needs a new instance. Callbacks run on whatever thread completes the
    /// HttpWebRequest asynchronous operations, and the next step starts on that same thread. Fields
    /// are read and written without a lock, because the chain keeps at most one request outstanding
    /// at any time.
    /// </summary>
    public class SynchronizationTask
    {
        #region Delegates
        /// <summary>
        /// Takes no arguments, so subscribers read results such as expiry dates or timestamps from
        /// ApplicationData after it fires.
        /// </summary>
        public delegate void OnSyncCompleteDelegate();
        #endregion

        #region Fields

        //// Main arguments
        private readonly SynchronizationTaskType mSynchronizationTaskType;

        /// <summary>
        /// This is a public field, not an event, so any holder can replace or clear it. SetStatus
        /// invokes it, with a null check, only when the status becomes Completed, and does so
        /// before the UI receives that status.
        /// </summary>
        public OnSyncCompleteDelegate OnSyncComplete;

        /// <summary>
        /// May be null. Then UI updates are skipped and CurrentScale returns Full, so every step
        /// runs, including the master database updates.
        /// </summary>
        private readonly ISynchronizationTaskUI mSynchronizationTaskUI;

        //// Progress variables
        private SynchronizationTaskStatus mSynchronizationTaskStatus;
        /// <summary>
        /// Each start method sets this first, before any work that can throw. StepCompleted and
        /// StepFailed switch on it, so a failure raised inside a start method is handled as a
        /// failure of the new step.
        /// </summary>
        private SynchronizationTaskStep mSynchronizationTaskStep;

        // Shared data for synchronization
        private XmlDocument mSynchronizationRequestDocument = null;
        /// <summary>
        /// Filled together with mSynchronizationRequestDocument in PrepareOutgoingData. Each tuple
        /// is (table name, field name, global ID) of a binary field tied to the outgoing document.
        /// A non-empty list routes the run through upload negotiation; an empty list goes straight
        /// to the logbook exchange.
        /// </summary>
        private List<(string, string, string)> mSynchronizationRequestBlobList = null;

        // Shared data for blob field uploading
        private List<(string, string, string)> mBlobFieldUploadQueue;
        /// <summary>
        /// Set once from the queue length when the upload negotiation response is parsed. It stays
        /// fixed while items are removed, so the status text can compute which upload of the total
        /// is running.
        /// </summary>
        private int mNbBlobFieldsToUpload = 0;

        // Shared data for blob field downloading
        private List<(string, string, string)> mBlobFieldDownloadQueue;
        /// <summary>
        /// Counterpart for downloads. It is fixed at negotiation time and paired with the shrinking
        /// queue to number the current download.
        /// </summary>
        private int mNbBlobFieldsToDownload = 0;

        // Shared data for user file uploading
        private List<string[]> mUserFileUploadQueue = null;
        /// <summary>
        /// Entries are two-element arrays {unique name, extension} built from the NEEDFILES part of
        /// the file negotiation response. The counter keeps the initial length for status text.
        /// </summary>
        private int mNbUserFilesToUpload = 0;

        // Shared data for user file downloading
        private List<string[]> mUserFileDownloadQueue = null;
        /// <summary>
        /// Entries are {unique name, extension} from HAVEFILES, limited to extensions the
        /// application reports as supported. The counter holds the initial length.
        /// </summary>
        private int mNbUserFilesToDownload = 0;

        // Usefull for background thread
        private readonly ApplicationData mApplicationData;
        /// <summary>
        /// Starts as the stored user id. CheckPreSync resets it to 0 and re-reads it from the
        /// response. After a valid logbook download a non-zero value is written back to
        /// ApplicationData; a 403 Forbidden reply there clears it.
        /// </summary>
        private int mDallatixWebUserId;

        // And for advanced logging
        private readonly string mLogFileName;
        /// <summary>
        /// Serialises log writes from concurrent callbacks. The constructor also takes it while
        /// truncating the file.
        /// </summary>
        private readonly object mLogLock;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizationTask"/> class.
        /// </summary>
        /// <param name="pSynchronizationTaskType">The p synchronization task type.</param>
        /// <param name="pSynchronizationTaskUI">The p synchronization task UI.</param>
        public SynchronizationTask(SynchronizationTaskType pSynchronizationTaskType, ISynchronizationTaskUI pSynchronizationTaskUI)
        {
            mSynchronizationTaskType = pSynchronizationTaskType;
            mSynchronizationTaskUI = pSynchronizationTaskUI;

            // Stays NotExecuted until the first SetStatus call, which Start triggers through the
            // first reachability step.
            mSynchronizationTaskStatus = SynchronizationTaskStatus.NotExecuted;
            mSynchronizationTaskStep = SynchronizationTaskStep.Undefined;

            mSynchronizationRequestDocument = null;
            mSynchronizationRequestBlobList = null;

            mBlobFieldUploadQueue = null;
            mNbBlobFieldsToUpload = 0;

            mBlobFieldDownloadQueue = null;
            mNbBlobFieldsToDownload = 0;

            mUserFileUploadQueue = null;
            mNbUserFilesToUpload = 0;

            mUserFileDownloadQueue = null;
            mNbUserFilesToDownload = 0;

            // Resolved once from the TinyIoC container and kept for all callbacks. ApplicationData
            // must therefore be registered before a task is constructed, or Resolve throws here.
            mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

            mDallatixWebUserId = mApplicationData.UserId;

            mLogLock = new object();
            // The log file sits in the data folder. Writing an empty string truncates it, so each
            // task starts a fresh log. The new file then gets the same
            // SpecialTreatmentForFileCreatedInDataFolder call that UserFilesFinalize applies to
            // kept user files.
            mLogFileName = mApplicationData.GetFullPathInDataFolder("SyncLog.txt");
            lock (mLogLock)
            {                
                File.WriteAllText(mLogFileName, string.Empty);
                mApplicationData.SpecialTreatmentForFileCreatedInDataFolder(mLogFileName);
            }
        }

        #region Start handlers
        /// <summary>
        /// Runs right after the logbook exchange. It builds a document listing every local binary
        /// field with the hash of its stored file, gzips it and posts it.
        /// BlobFieldsNegotiateDownload_GetResponseCallback turns the server's answer into the
        /// download queue.
        /// </summary>
        private void BlobFieldsNegotiateDownload_StartStep()
        {
            Log("BlobFieldsNegotiateDownload_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.BlobFieldsNegotiateDownload;
            try
            {
                SetStatus(SynchronizationTaskStatus.Working, false, "Preparing for binary data synchronization ...", -1.0f);

                Log("BlobFieldsNegotiateDownload_StartStep", "Start generating BLOB field download negotiation document");
                XmlDocument document = GenerateBlobFieldDownloadNegotiationDocument();
                Log("BlobFieldsNegotiateDownload_StartStep", "End generating BLOB field download negotiation document");
                Log("BlobFieldsNegotiateDownload_StartStep", "Start creating data to upload");
                byte[] data = null;
                // data is read only after the inner using has disposed the GZipStream, because the
                // gzip trailer is written on dispose. MemoryStream.ToArray still works on the
                // closed stream and returns the complete compressed bytes.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                    {
                        document.Save(gzipStream);
                    }
                    data = memoryStream.ToArray();
                }
                Log("BlobFieldsNegotiateDownload_StartStep", string.Format("End creating data to upload ({0} bytes)", data.Length));

                string url = string.Format("{0}DallatixSync/DataHandler.aspx?action=blobfielddownloadnegotiation", "https://www.sync-host.example/");
                // Declares the POST body as gzip. The negotiation reply is parsed directly as XML,
                // so no download header is added.
                Dictionary<string, string> additionalRequestHeaders = new Dictionary<string, string>
                {
                    { "x-upload-content-gzipped", "yes" }
                };

                // A non-null request stream callback makes this a POST, and data travels as the
                // extra state for that callback. Errors raised while building or starting the
                // request land in the catch below. Transfer errors surface later inside the
                // callbacks, which call StepFailed themselves.
                PerformAsynchronousWebRequest(url, additionalRequestHeaders, new AsyncCallback(BlobFieldsNegotiateDownload_GetRequestStreamCallback), new AsyncCallback(BlobFieldsNegotiateDownload_GetResponseCallback), data, null);
            }
            catch (Exception ex)
            {
                Log("BlobFieldsNegotiateDownload_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("BlobFieldsNegotiateDownload_StartStep E", string.Empty);
        }

        /// <summary>
        /// First step of the Full-scale tail after user files. It probes the host that the master
        /// airport database URL uses. The probe is synchronous, so StepCompleted runs inside this
        /// method and UpdateMasterDatabase starts on the same thread.
        /// </summary>
        private void CheckPilotNavReachability_StartStep()
        {
            Log("CheckPilotNavReachability_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.CheckPilotNavReachability;

            SetStatus(SynchronizationTaskStatus.Working, false, "Connecting ...", -1.0f);
            try
            {
                Reachability reachability = TinyIoCContainer.Current.Resolve<Reachability>();
                if (reachability.IsHostReachable("www.nav-host.example"))
                {
                    StepCompleted();
                }
                else
                {
                    // A false probe ends the run here. StepFailed passes this text through
                    // HumanizeErrorMessage, which leaves it unchanged because none of its patterns
                    // match.
                    StepFailed("Remote server is unreachable. Please check your network connection.");
                }
            }
            catch (Exception ex)
            {
                Log("CheckPilotNavReachability_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("CheckPilotNavReachability_StartStep E", string.Empty);
        }

        /// <summary>
        /// Authenticates and refreshes the account profile with a GET. The email is passed through
        /// StringExtensions.SimpleEncode, and the current tick count gives each request a distinct
        /// URL. CheckPreSync_GetResponseCallback handles the reply.
        /// </summary>
        private void CheckPreSync_StartStep()
        {
            Log("CheckPreSync_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.CheckPreSync;
            SetStatus(SynchronizationTaskStatus.Working, false, "Authenticating ...", -1.0f);
            try
            {
                string url = string.Format("{0}DataExchangeGateway.aspx?action=presync&ud={1}&rd={2}", "https://www.sync-host.example/", StringExtensions.SimpleEncode(mApplicationData.UserEmail), DateTime.Now.Ticks);
                // The null request stream callback makes this a GET, with callback state packed as
                // {request, extra}. Here extra is null, and the status text is shown while
                // connecting.
                PerformAsynchronousWebRequest(url, null, null, CheckPreSync_GetResponseCallback, null, "Authenticating ...");
            }
            catch (Exception ex)
            {
                Log("CheckPreSync_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("CheckPreSync_StartStep E", string.Empty);
        }

        /// <summary>
        /// Entry step for all three supported task types. The probe of the sync host is
        /// synchronous, so on success CheckPreSync starts before this method returns.
        /// </summary>
        private void CheckDallatixWebReachability_StartStep()
        {
            Log("CheckDallatixWebReachability_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.CheckDallatixWebReachability;

            SetStatus(SynchronizationTaskStatus.Working, false, "Connecting ...", -1.0f);
            try
            {
                Reachability reachability = TinyIoCContainer.Current.Resolve<Reachability>();
                if (reachability.IsHostReachable("www.sync-host.example"))
                {
                    StepCompleted();
                }
                else
                {
                    StepFailed("Remote server is unreachable. Please check your network connection.");
                }
            }
            catch (Exception ex)
            {
                Log("CheckDallatixWebReachability_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("CheckDallatixWebReachability_StartStep E", string.Empty);
        }

        /// <summary>
        /// Prepares the outgoing data. DataManager.ToBlobStorage runs first, then one generator
        /// fills the request document and blob list for the task type. A throwing generator, an
        /// unknown type or a document without a root element all end in StepFailed with one generic
        /// message; the exception text goes only to the log.
        /// </summary>
        private void PrepareOutgoingData_StartStep()
        {
            Log("PrepareOutgoingData_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.PrepareOutgoingData;

            try
            {
                SetStatus(SynchronizationTaskStatus.Working, false, "Preparing data to upload ...", -1.0f);
                DataManager.ToBlobStorage();

                Log("PrepareOutgoingData_StartStep", "Start generating request document");
                // NormalSynchronization uses GenerateUpdatesDocument, OverwriteLocal uses
                // GenerateNoUpdatesDocument and OverwriteWeb uses GenerateWholeDatabaseDocument.
                // Each branch assigns both fields from one tuple, so document and blob list always
                // come from the same call.
                switch (mSynchronizationTaskType)
                {
                    case SynchronizationTaskType.NormalSynchronization:
                        (mSynchronizationRequestDocument, mSynchronizationRequestBlobList) = DataManager.GenerateUpdatesDocument();
                        break;

                    case SynchronizationTaskType.OverwriteLocal:
                        (mSynchronizationRequestDocument, mSynchronizationRequestBlobList) = DataManager.GenerateNoUpdatesDocument();
                        break;

                    case SynchronizationTaskType.OverwriteWeb:
                        (mSynchronizationRequestDocument, mSynchronizationRequestBlobList) = DataManager.GenerateWholeDatabaseDocument();
                        break;

                    default:
                        mSynchronizationRequestDocument = null;
                        mSynchronizationRequestBlobList = null;
                        break;
                }
                Log("PrepareOutgoingData_StartStep", "End generating request document");
            }
            catch (Exception ex)
            {
                Log("PrepareOutgoingData_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                // Clearing both fields makes the check below reject the run, so a partly assigned
                // result from a throwing generator is never passed on.
                mSynchronizationRequestDocument = null;
                mSynchronizationRequestBlobList = null;
            }

            // The check sits after the try/catch, so exceptions and the default branch both funnel
            // into this single failure path. An empty blob list passes; only null fails.
            if (mSynchronizationRequestDocument == null ||
                mSynchronizationRequestDocument.DocumentElement == null ||
                mSynchronizationRequestBlobList == null)
            {
                StepFailed("Failed to prepare outgoing data");
                Log("PrepareOutgoingData_StartStep E", string.Empty);
                return;
            }

            // The end marker is logged before StepCompleted here. StepCompleted starts the next
            // step synchronously, so this keeps the next step's log lines after this marker.
            Log("PrepareOutgoingData_StartStep E", string.Empty);
            StepCompleted();
        }

        /// <summary>
        /// Sends the gzipped request document and expects a gzipped SQLite logbook in return, which
        /// replaces the local database. The guard repeats the PrepareOutgoingData check, so this
        /// step refuses to send without a document whichever path led here.
        /// </summary>
        private void SynchronizingLogbookData_StartStep()
        {
            Log("SynchronizingLogbookData_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.SynchronizingLogbookData;
            if (mSynchronizationRequestDocument == null ||
                mSynchronizationRequestDocument.DocumentElement == null ||
                mSynchronizationRequestBlobList == null)
            {
                StepFailed("Failed to prepare outgoing data");
                Log("SynchronizingLogbookData_StartStep E", string.Empty);
                return;
            }
            try
            {
                SetStatus(SynchronizationTaskStatus.Working, false, "Preparing data to upload ...", -1.0f);

                Log("SynchronizingLogbookData_StartStep", "Start creating data to upload");
                string urlComputed = string.Format("{0}DallatixSync/DataHandler.aspx?action=sync", "https://www.sync-host.example/");
                // OverwriteWeb adds syncmode=dataimport to the same endpoint. The other types use
                // the plain sync action and differ only in the content of the document.
                switch (mSynchronizationTaskType)
                {
                    case SynchronizationTaskType.OverwriteWeb:
                        urlComputed = string.Format("{0}DallatixSync/DataHandler.aspx?action=sync&syncmode=dataimport", "https://www.sync-host.example/");
                        break;

                    case SynchronizationTaskType.NormalSynchronization:
                    case SynchronizationTaskType.OverwriteLocal:
                    default:
                        break;
                }
                // The document is compressed in memory the same way as the negotiation documents.
                // The whole gzipped body is held in data until the request stream callback writes
                // it.
                byte[] data = null;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                    {
                        mSynchronizationRequestDocument.Save(gzipStream);
                    }
                    data = memoryStream.ToArray();
                }
                Log("SynchronizingLogbookData_StartStep", string.Format("End creating data to upload ({0} bytes)", data.Length));
                // Both headers are sent. The body is gzip, and the response is saved as a .gz file
                // that SynchronizingLogbookData_GetResponseCallback decompresses.
                Dictionary<string, string> additionalRequestHeaders = new Dictionary<string, string>
                {
                    { "x-download-content-gzipped", "yes" },
                    { "x-upload-content-gzipped", "yes" }
                };
                PerformAsynchronousWebRequest(urlComputed, additionalRequestHeaders, new AsyncCallback(SynchronizingLogbookData_GetRequestStreamCallback), new AsyncCallback(SynchronizingLogbookData_GetResponseCallback), data, null);
            }
            catch (Exception ex)
            {
                Log("SynchronizingLogbookData_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("SynchronizingLogbookData_StartStep E", string.Empty);
        }

        /// <summary>
        /// Reached only when the outgoing blob list is non-empty. It posts hashes of the local
        /// files for the fields in mSynchronizationRequestBlobList. The server answers with the
        /// subset it needs, which becomes mBlobFieldUploadQueue.
        /// </summary>
        private void BlobFieldsNegotiateUpload_StartStep()
        {
            Log("BlobFieldsNegotiateUpload_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.BlobFieldsNegotiateUpload;

            try
            {
                SetStatus(SynchronizationTaskStatus.Working, false, "Preparing for binary data synchronization ...", -1.0f);

                Log("BlobFieldsNegotiateUpload_StartStep", "Start generating BLOB field upload negotiation document");
                XmlDocument document = GenerateBlobFieldUploadNegotiationDocument();
                Log("BlobFieldsNegotiateUpload_StartStep", "End generating BLOB field upload negotiation document");
                Log("BlobFieldsNegotiateUpload_StartStep", "Start creating data to upload");
                byte[] data = null;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                    {
                        document.Save(gzipStream);
                    }
                    data = memoryStream.ToArray();
                }
                Log("BlobFieldsNegotiateUpload_StartStep", string.Format("End creating data to upload ({0} bytes)", data.Length));

                string url = string.Format("{0}DallatixSync/DataHandler.aspx?action=blobfielduploadnegotiation", "https://www.sync-host.example/");
                Dictionary<string, string> additionalRequestHeaders = new Dictionary<string, string>
                {
                    { "x-upload-content-gzipped", "yes" }
                };

                PerformAsynchronousWebRequest(url, additionalRequestHeaders, new AsyncCallback(BlobFieldsNegotiateUpload_GetRequestStreamCallback), new AsyncCallback(BlobFieldsNegotiateUpload_GetResponseCallback), data, null);
            }
            catch (Exception ex)
            {
                Log("BlobFieldsNegotiateUpload_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("BlobFieldsNegotiateUpload_StartStep E", string.Empty);
        }

        /// <summary>
        /// Handles only the head of the upload queue. The response callback removes that item after
        /// the server answers, and StepCompleted re-enters this method while items remain. Example:
        /// three queued fields give three passes, each one POST. An empty or null queue completes
        /// the step at once.
        /// </summary>
        private void BlobFieldsSingleUpload_StartStep()
        {
            Log("BlobFieldsSingleUpload_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.BlobFieldsSingleUpload;

            if (mBlobFieldUploadQueue != null && mBlobFieldUploadQueue.Count > 0)
            {
                string tableName = mBlobFieldUploadQueue[0].Item1;
                string fieldName = mBlobFieldUploadQueue[0].Item2;
                string globalID = mBlobFieldUploadQueue[0].Item3;

                SetStatus(SynchronizationTaskStatus.Working, false, GetBlobFieldUploadStatusString(), -1.0f);
                try
                {
                    // The triple is copied into a string[] because the request stream callback
                    // reads it at index 2 of its state. The queue head is not removed here, so a
                    // failed upload leaves the item in the queue.
                    string[] queueItem = { tableName, fieldName, globalID };

                    // The builder collects query parameters. Its URL then goes through
                    // ServiceAddress.Resolve inside PerformAsynchronousWebRequest, like the
                    // literal URLs.
                    BlobFieldGatewayUriBuilder domBuilder = new BlobFieldGatewayUriBuilder();
                    domBuilder.AddParameter("action", "putblobfield");
                    domBuilder.AddParameter("tablename", tableName);
                    domBuilder.AddParameter("fieldname", fieldName);
                    domBuilder.AddParameter("globalid", globalID);

                    Dictionary<string, string> additionalRequestHeaders = new Dictionary<string, string>
                    {
                        { "x-upload-content-gzipped", "yes" }
                    };

                    PerformAsynchronousWebRequest(domBuilder.GetUrlString(), additionalRequestHeaders, new AsyncCallback(BlobFieldsSingleUpload_GetRequestStreamCallback), new AsyncCallback(BlobFieldsSingleUpload_GetResponseCallback), queueItem, GetBlobFieldUploadStatusString());
                }
                catch (Exception ex)
                {
                    Log("BlobFieldsSingleUpload_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                    StepFailed(ex.Message);
                }
            }
            else
            {
                StepCompleted();
            }
            Log("BlobFieldsSingleUpload_StartStep E", string.Empty);
        }

        /// <summary>
        /// The uv parameter carries the local aircraft database version. IsMasterUpdateAvailable
        /// asks synchronously whether a newer one exists, and only a YES answer starts the
        /// asynchronous download. An error during that check is logged and treated as no update, so
        /// the step completes instead of failing.
        /// </summary>
        private void UpdateMasterAircraftDatabase_StartStep()
        {
            Log("UpdateMasterAircraftDatabase_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.UpdateMasterAircraftDatabase;

            SetStatus(SynchronizationTaskStatus.Working, false, "Checking for data updates ...", -1.0f);
            string url = string.Format("{0}/DownloadMasterAircraftDb.aspx?df=sqlite&cf=gzip&uv={1}", "https://www.sync-host.example/", DataManager.GetMasterAircraftDbVersion());

            bool isUpdateAvailable = false;
            try
            {
                isUpdateAvailable = IsMasterUpdateAvailable(url);
            }
            catch (Exception ex)
            {
                Log("UpdateMasterAircraftDatabase_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
            }
            if (isUpdateAvailable)
            {
                try
                {
                    // The availability check and this download use the same URL; the check appends
                    // ca=yes. The null request stream callback makes this a GET.
                    PerformAsynchronousWebRequest(url, null, null, new AsyncCallback(UpdateMasterAircraftDatabase_GetResponseCallback), null, "Checking for data updates ...");
                }
                catch (Exception ex)
                {
                    Log("UpdateMasterAircraftDatabase_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                    StepFailed(ex.Message);
                }
            }
            else
            {
                StepCompleted();
            }
            Log("UpdateMasterDatabase_StartStep E", string.Empty);
        }

        /// <summary>
        /// Same pattern as the aircraft step, against the host probed by CheckPilotNavReachability
        /// and with DataManager.GetMasterDbVersion as uv. Its completion leads to the aircraft step
        /// only when ApplicationData.IsMasterAircraftSupported is true.
        /// </summary>
        private void UpdateMasterDatabase_StartStep()
        {
            Log("UpdateMasterDatabase_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.UpdateMasterDatabase;

            SetStatus(SynchronizationTaskStatus.Working, false, "Checking for data updates ...", -1.0f);
            string url = string.Format("{0}/DownloadMasterDb.aspx?df=sqlite&cf=gzip&uv={1}", "http://www.nav-host.example/", DataManager.GetMasterDbVersion());

            bool isUpdateAvailable = false;
            try
            {
                // An exception from the check leaves isUpdateAvailable false, so an unreachable
                // update service skips the download rather than ending the run.
                isUpdateAvailable = IsMasterUpdateAvailable(url);
            }
            catch (Exception ex)
            {
                Log("UpdateMasterDatabase_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
            }
            if (isUpdateAvailable)
            {
                try
                {
                    PerformAsynchronousWebRequest(url, null, null, new AsyncCallback(UpdateMasterDatabase_GetResponseCallback), null, "Checking for data updates ...");
                }
                catch (Exception ex)
                {
                    Log("UpdateMasterDatabase_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                    StepFailed(ex.Message);
                }
            }
            else
            {
                StepCompleted();
            }
            Log("UpdateMasterDatabase_StartStep E", string.Empty);
        }

        /// <summary>
        /// Posts a request document from RalreviaUpdateHelper to the RalreviaGateway getupdates
        /// action. The gzipped response, when non-empty, is applied as an update, and the analysis
        /// data is refreshed afterwards. Both headers are set because body and response are gzip.
        /// </summary>
        private void UpdateRalreviaDatabase_StartStep()
        {
            Log("UpdateRalreviaDatabase_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.UpdateRalreviaDatabase;

            try
            {
                SetStatus(SynchronizationTaskStatus.Working, false, "Checking for data updates ...", -1.0f);

                Log("UpdateRalreviaDatabase_StartStep", "Start generating Ralrevia update request document");
                XmlDocument document = RalreviaUpdateHelper.GenerateUpdateRequestDocument();
                Log("UpdateRalreviaDatabase_StartStep", "End generating Ralrevia update request document");
                Log("UpdateRalreviaDatabase_StartStep", "Start creating data to upload");
                byte[] data = null;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                    {
                        document.Save(gzipStream);
                    }
                    data = memoryStream.ToArray();
                }
                Log("UpdateRalreviaDatabase_StartStep", string.Format("End creating data to upload ({0} bytes)", data.Length));

                string url = string.Format("{0}RalreviaGateway.aspx?action=getupdates", "https://www.sync-host.example/");
                Dictionary<string, string> additionalRequestHeaders = new Dictionary<string, string>
                {
                    { "x-download-content-gzipped", "yes" },
                    { "x-upload-content-gzipped", "yes" }
                };
                PerformAsynchronousWebRequest(url, additionalRequestHeaders, new AsyncCallback(UpdateRalreviaDatabase_GetRequestStreamCallback), new AsyncCallback(UpdateRalreviaDatabase_GetResponseCallback), data, null);
            }
            catch (Exception ex)
            {
                Log("UpdateRalreviaDatabase_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UpdateRalreviaDatabase_StartStep E", string.Empty);
        }

        /// <summary>
        /// Runs synchronously and completes its own step. It deletes files in the user files folder
        /// whose name is missing from DataManager's referenced list, and calls
        /// SpecialTreatmentForFileCreatedInDataFolder on the rest. Matching ignores extension,
        /// surrounding spaces and case: "ab12.pdf" is kept when an entry holds " AB12" at index 1.
        /// </summary>
        private void UserFilesFinalize_StartStep()
        {
            Log("UserFilesFinalize_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.UserFilesFinalize;
            SetStatus(SynchronizationTaskStatus.Working, false, "Finalizing binary data sync", -1.0f);

            try
            {
                // Index 1 of each referenced entry is taken as the unique name and normalised as
                // the file names below are. The HashSet gives one lookup per file instead of a
                // scan of the list.
                HashSet<string> referencedUniqueNames = new HashSet<string>(DataManager.GetListOfAllReferencedUserFiles().Select(p => p[1].ToUpperInvariant().Trim()));

                string[] files = Directory.GetFiles(mApplicationData.UserFilesFolder);
                foreach (string file in files)
                {
                    // Path.GetFileNameWithoutExtension returns an empty string for a name such as
                    // ".hidden". The IsNullOrEmpty test keeps such files, so they are never
                    // deleted.
                    string uniqueName = Path.GetFileNameWithoutExtension(file).Trim().ToUpperInvariant();
                    if (!string.IsNullOrEmpty(uniqueName) && !referencedUniqueNames.Contains(uniqueName))
                    {
                        File.Delete(file);
                    }
                    else
                    {
                        mApplicationData.SpecialTreatmentForFileCreatedInDataFolder(file);
                    }
                }
                StepCompleted();
            }
            catch (Exception ex)
            {
                Log("UserFilesFinalize_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UserFilesFinalize_StartStep E", string.Empty);
        }

        /// <summary>
        /// Posts the document from DataManager.GenerateFileNegotiationDocument. The response fills
        /// both user file queues at once, and StepCompleted drains uploads before downloads.
        /// </summary>
        private void UserFilesNegotiate_StartStep()
        {
            Log("UserFilesNegotiate_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.UserFilesNegotiate;

            try
            {
                SetStatus(SynchronizationTaskStatus.Working, false, "Preparing for binary data synchronization ...", -1.0f);

                Log("UserFilesNegotiate_StartStep", "Start generating file negotiation document");
                XmlDocument document = DataManager.GenerateFileNegotiationDocument();
                Log("UserFilesNegotiate_StartStep", "End generating file negotiation document");
                Log("UserFilesNegotiate_StartStep", "Start creating data to upload");
                byte[] data = null;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                    {
                        document.Save(gzipStream);
                    }
                    data = memoryStream.ToArray();
                }
                Log("UserFilesNegotiate_StartStep", string.Format("End creating data to upload ({0} bytes)", data.Length));

                string url = string.Format("{0}DallatixSync/DataHandler.aspx?action=filenegotiation", "https://www.sync-host.example/");
                Dictionary<string, string> additionalRequestHeaders = new Dictionary<string, string>
                {
                    { "x-upload-content-gzipped", "yes" }
                };

                PerformAsynchronousWebRequest(url, additionalRequestHeaders, new AsyncCallback(UserFilesNegotiate_GetRequestStreamCallback), new AsyncCallback(UserFilesNegotiate_GetResponseCallback), data, null);
            }
            catch (Exception ex)
            {
                Log("UserFilesNegotiate_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UserFilesNegotiate_StartStep E", string.Empty);
        }

        /// <summary>
        /// Downloads the head of the queue with the getblobfield action. With no request stream
        /// callback the request is a GET and the callback state is {request, triple}, so the
        /// response callback reads the triple at index 1, not 2.
        /// </summary>
        private void BlobFieldsSingleDownload_StartStep()
        {
            Log("BlobFieldsSingleDownload_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.BlobFieldsSingleDownload;

            if (mBlobFieldDownloadQueue != null && mBlobFieldDownloadQueue.Count > 0)
            {
                string tableName = mBlobFieldDownloadQueue[0].Item1;
                string fieldName = mBlobFieldDownloadQueue[0].Item2;
                string globalID = mBlobFieldDownloadQueue[0].Item3;

                SetStatus(SynchronizationTaskStatus.Working, false, GetBlobFieldDownloadStatusString(), -1.0f);
                try
                {
                    string[] queueItem = { tableName, fieldName, globalID };

                    BlobFieldGatewayUriBuilder domBuilder = new BlobFieldGatewayUriBuilder();
                    domBuilder.AddParameter("action", "getblobfield");
                    domBuilder.AddParameter("tablename", tableName);
                    domBuilder.AddParameter("fieldname", fieldName);
                    domBuilder.AddParameter("globalid", globalID);

                    Dictionary<string, string> additionalRequestHeaders = new Dictionary<string, string>
                    {
                        { "x-download-content-gzipped", "yes" }
                    };

                    // Only the download header is sent, because a GET has no body. The status text
                    // is computed before the request, so it shows the position of the item being
                    // fetched.
                    PerformAsynchronousWebRequest(domBuilder.GetUrlString(), additionalRequestHeaders, null, new AsyncCallback(BlobFieldsSingleDownload_GetResponseCallback), queueItem, GetBlobFieldDownloadStatusString());
                }
                catch (Exception ex)
                {
                    Log("BlobFieldsSingleDownload_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                    StepFailed(ex.Message);
                }
            }
            else
            {
                StepCompleted();
            }
            Log("BlobFieldsSingleDownload_StartStep E", string.Empty);
        }

        /// <summary>
        /// Fetches the head of the download queue with the getfile action. Only the unique name
        /// goes into the URL. The extension travels in the callback state and is used to name the
        /// saved file.
        /// </summary>
        private void UserFilesSingleDownload_StartStep()
        {
            Log("UserFilesSingleDownload_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.UserFilesSingleDownload;

            if (mUserFileDownloadQueue != null && mUserFileDownloadQueue.Count > 0)
            {
                string uniqueName = mUserFileDownloadQueue[0][0];
                string extension = mUserFileDownloadQueue[0][1];

                SetStatus(SynchronizationTaskStatus.Working, false, GetUserFileDownloadStatusString(), -1.0f);
                try
                {
                    string[] queueItem = { uniqueName, extension };

                    UserFileGatewayUriBuilder domBuilder = new UserFileGatewayUriBuilder();
                    domBuilder.AddParameter("action", "getfile");
                    domBuilder.AddParameter("uniquename", uniqueName);

                    Dictionary<string, string> additionalRequestHeaders = new Dictionary<string, string>
                    {
                        { "x-download-content-gzipped", "yes" }
                    };

                    PerformAsynchronousWebRequest(domBuilder.GetUrlString(), additionalRequestHeaders, null, new AsyncCallback(UserFilesSingleDownload_GetResponseCallback), queueItem, GetUserFileDownloadStatusString());
                }
                catch (Exception ex)
                {
                    Log("UserFilesSingleDownload_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                    StepFailed(ex.Message);
                }
            }
            else
            {
                StepCompleted();
            }
            Log("UserFilesSingleDownload_StartStep E", string.Empty);
        }

        /// <summary>
        /// POSTs the putfile action with unique name and extension. The request stream callback
        /// compresses the file straight into the request, so it is never held fully in memory.
        /// </summary>
        private void UserFilesSingleUpload_StartStep()
        {
            Log("UserFilesSingleUpload_StartStep B", string.Empty);
            mSynchronizationTaskStep = SynchronizationTaskStep.UserFilesSingleUpload;

            if (mUserFileUploadQueue != null && mUserFileUploadQueue.Count > 0)
            {
                string uniqueName = mUserFileUploadQueue[0][0];
                string extension = mUserFileUploadQueue[0][1];

                SetStatus(SynchronizationTaskStatus.Working, false, GetUserFileUploadStatusString(), -1.0f);
                try
                {
                    string[] queueItem = { uniqueName, extension };

                    UserFileGatewayUriBuilder domBuilder = new UserFileGatewayUriBuilder();
                    domBuilder.AddParameter("action", "putfile");
                    domBuilder.AddParameter("uniquename", uniqueName);
                    domBuilder.AddParameter("extension", extension);

                    Dictionary<string, string> additionalRequestHeaders = new Dictionary<string, string>
                    {
                        { "x-upload-content-gzipped", "yes" }
                    };

                    PerformAsynchronousWebRequest(domBuilder.GetUrlString(), additionalRequestHeaders, new AsyncCallback(UserFilesSingleUpload_GetRequestStreamCallback), new AsyncCallback(UserFilesSingleUpload_GetResponseCallback), queueItem, GetUserFileUploadStatusString());
                }
                catch (Exception ex)
                {
                    Log("UserFilesSingleUpload_StartStep X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                    StepFailed(ex.Message);
                }
            }
            else
            {
                StepCompleted();
            }
            Log("UserFilesSingleUpload_StartStep E", string.Empty);
        }
        #endregion

        #region Callback handlers
        /// <summary>
        /// Shared shape of the request stream callbacks: state is {request, response callback,
        /// data} as packed by PerformAsynchronousWebRequest. After writing the body it starts
        /// BeginGetResponse with state {request} alone, so response callbacks after a POST may read
        /// only index 0.
        /// </summary>
        private void BlobFieldsNegotiateDownload_GetRequestStreamCallback(IAsyncResult asyncResult)
        {
            Log("BlobFieldsNegotiateDownload_GetRequestStreamCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                HttpWebRequest httpWebRequest = (HttpWebRequest)asyncState[0];
                AsyncCallback sendHandler = (AsyncCallback)asyncState[1];
                byte[] data = (byte[])asyncState[2];

                using (Stream stream = httpWebRequest.EndGetRequestStream(asyncResult))
                {
                    SetStatus(SynchronizationTaskStatus.Working, false, "Preparing for binary data synchronization ...", -1.0f);
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }

                SetStatus(SynchronizationTaskStatus.Working, false, "Processing on the server ...", -1.0f);
                // The response callback from the original state is passed on here. A failure
                // inside it calls StepFailed from that callback's own catch, not from this method.
                httpWebRequest.BeginGetResponse(sendHandler, new object[] { httpWebRequest });
            }
            catch (Exception ex)
            {
                Log("BlobFieldsNegotiateDownload_GetRequestStreamCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("BlobFieldsNegotiateDownload_GetRequestStreamCallback E", string.Empty);
        }

        /// <summary>
        /// An XML parse error sets document to null and fails with "Failed to authenticate"; a root
        /// other than presync is reported as an invalid response. Otherwise every profile element
        /// is optional. Missing or unparsable values become empty strings, 0 or null dates, and
        /// they overwrite what ApplicationData held before.
        /// </summary>
        private void CheckPreSync_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("CheckPreSync_GetResponseCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                XmlDocument document = new XmlDocument();
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)asyncState[0]).EndGetResponse(asyncResult))
                {
                    using (Stream stream = httpWebResponse.GetResponseStream())
                    {
                        try
                        {
                            document.Load(stream);
                        }
                        catch (Exception ex)
                        {
                            Log("CheckPreSync_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                            document = null;
                        }
                    }
                }
                if (document == null ||
                    document.DocumentElement == null)
                {
                    StepFailed("Failed to authenticate");
                }
                else if (document.DocumentElement.Name != "presync")
                {
                    StepFailed("Invalid response from the server");
                }
                else
                {
                    string failureMessage = string.Empty;

                    // Reset before parsing, so a response without MXMUserId yields 0. The decoded
                    // text must parse as an int, or 0 is kept. The logbook step copies only a
                    // non-zero id into ApplicationData after a successful exchange.
                    mDallatixWebUserId = 0;
                    XmlElement userIdElement = (XmlElement)document.DocumentElement.SelectSingleNode("MXMUserId");
                    if (userIdElement != null && !int.TryParse(MXMEncoder.Decode(userIdElement.InnerText.Trim()), out mDallatixWebUserId))
                    {
                        mDallatixWebUserId = 0;
                    }

                    DateTime dallatixExpires = DateTime.MinValue;
                    XmlElement dallatixExpiresElement = (XmlElement)document.DocumentElement.SelectSingleNode("DallatixExpires");
                    // Dates arrive as eight digits, year then month then day with no separators.
                    // DateTime.MinValue marks an absent or unparsable value and is turned into
                    // null below.
                    if (dallatixExpiresElement != null && !DateTime.TryParseExact(dallatixExpiresElement.InnerText.Trim(), "yyyyMMdd", null, DateTimeStyles.None, out dallatixExpires))
                    {
                        dallatixExpires = DateTime.MinValue;
                    }

                    DateTime dallatixWebExpires = DateTime.MinValue;
                    XmlElement dallatixWebExpiresElement = (XmlElement)document.DocumentElement.SelectSingleNode("DallatixWebExpires");
                    if (dallatixWebExpiresElement != null && !DateTime.TryParseExact(dallatixWebExpiresElement.InnerText.Trim(), "yyyyMMdd", null, DateTimeStyles.None, out dallatixWebExpires))
                    {
                        dallatixWebExpires = DateTime.MinValue;
                    }

                    // Storing null instead of DateTime.MinValue lets readers of ApplicationData
                    // tell "no date" apart from a real value.
                    mApplicationData.DallatixExpires = dallatixExpires != DateTime.MinValue ? dallatixExpires : (DateTime?)null;
                    mApplicationData.DallatixWebExpires = dallatixWebExpires != DateTime.MinValue ? dallatixWebExpires : (DateTime?)null;

                    DateTime currentDateTime = DateTime.MinValue;
                    XmlElement currentDateTimeElement = (XmlElement)document.DocumentElement.SelectSingleNode("CurrentDateTime");
                    // CurrentDateTime uses fourteen digits down to seconds. It follows the same
                    // sentinel rule and is stored as null when absent.
                    if (currentDateTimeElement != null && !DateTime.TryParseExact(currentDateTimeElement.InnerText.Trim(), "yyyyMMddHHmmss", null, DateTimeStyles.None, out currentDateTime))
                    {
                        currentDateTime = DateTime.MinValue;
                    }
                    mApplicationData.CurrentDateTime = currentDateTime != DateTime.MinValue ? currentDateTime : (DateTime?)null;

                    // This and the following text fields are trimmed and default to empty. A field
                    // missing from the response therefore clears the previously stored value
                    // instead of keeping it.
                    string firstName = string.Empty;
                    XmlElement firstNameElement = (XmlElement)document.DocumentElement.SelectSingleNode("FirstName");
                    if (firstNameElement != null)
                    {
                        firstName = firstNameElement.InnerText.Trim();
                    }
                    mApplicationData.FirstName = firstName;

                    string lastName = string.Empty;
                    XmlElement lastNameElement = (XmlElement)document.DocumentElement.SelectSingleNode("LastName");
                    if (lastNameElement != null)
                    {
                        lastName = lastNameElement.InnerText.Trim();
                    }
                    mApplicationData.LastName = lastName;

                    string company = string.Empty;
                    XmlElement companyElement = (XmlElement)document.DocumentElement.SelectSingleNode("Company");
                    if (companyElement != null)
                    {
                        company = companyElement.InnerText.Trim();
                    }
                    mApplicationData.Company = company;

                    string address = string.Empty;
                    XmlElement addressElement = (XmlElement)document.DocumentElement.SelectSingleNode("Address");
                    if (addressElement != null)
                    {
                        address = addressElement.InnerText.Trim();
                    }
                    mApplicationData.Address = address;

                    string phone = string.Empty;
                    XmlElement phoneElement = (XmlElement)document.DocumentElement.SelectSingleNode("Phone");
                    if (phoneElement != null)
                    {
                        phone = phoneElement.InnerText.Trim();
                    }
                    mApplicationData.Phone = phone;

                    string fax = string.Empty;
                    XmlElement faxElement = (XmlElement)document.DocumentElement.SelectSingleNode("Fax");
                    if (faxElement != null)
                    {
                        fax = faxElement.InnerText.Trim();
                    }
                    mApplicationData.Fax = fax;

                    // 0 when the element is absent or not a whole number; the parsed value is
                    // stored unchanged.
                    int freeDemoAccountLogNbLimit = 0;
                    XmlElement freeDemoAccountLogNbLimitElement = (XmlElement)document.DocumentElement.SelectSingleNode("FreeDemoAccountLogNbLimit");
                    if (freeDemoAccountLogNbLimitElement != null && !int.TryParse(freeDemoAccountLogNbLimitElement.InnerText.Trim(), out freeDemoAccountLogNbLimit))
                    {
                        freeDemoAccountLogNbLimit = 0;
                    }
                    mApplicationData.FreeDemoAccountLogNbLimit = freeDemoAccountLogNbLimit;

                    string subscriptionManagementUrl = string.Empty;
                    // The subscription management URL uses a null-conditional on InnerText, but
                    // still defaults to empty like the other text fields.
                    XmlElement subscriptionManagementUrlElement = (XmlElement)document.DocumentElement.SelectSingleNode("FastSpringSubscriptionManagementUrl");
                    if (subscriptionManagementUrlElement != null)
                    {
                        subscriptionManagementUrl = subscriptionManagementUrlElement.InnerText?.Trim() ?? string.Empty;
                    }
                    mApplicationData.FastSpringSubscriptionManagementUrl = subscriptionManagementUrl;

                    DateTime subscriptionNextChargeDate = DateTime.MinValue;
                    XmlElement subscriptionNextChargeDateElement = (XmlElement)document.DocumentElement.SelectSingleNode("FastSpringSubscriptionNextChargeDate");
                    if (subscriptionNextChargeDateElement != null && !DateTime.TryParseExact(subscriptionNextChargeDateElement.InnerText.Trim(), "yyyyMMdd", null, DateTimeStyles.None, out subscriptionNextChargeDate))
                    {
                        subscriptionNextChargeDate = DateTime.MinValue;
                    }
                    mApplicationData.FastSpringSubscriptionNextChargeDate = subscriptionNextChargeDate != DateTime.MinValue ? subscriptionNextChargeDate : (DateTime?)null;

                    // Settings are saved before FailureMessage is checked, so profile and expiry
                    // data from a response that reports a failure are still kept.
                    mApplicationData.SynchronizeApplicationSettings();

                    XmlElement failureMessageElement = (XmlElement)document.DocumentElement.SelectSingleNode("FailureMessage");
                    if (failureMessageElement != null)
                    {
                        failureMessage = failureMessageElement.InnerText.Trim();
                    }

                    // Any non-empty FailureMessage fails the step with that text.
                    // HumanizeErrorMessage may still replace it, for example when it contains both
                    // 403 and FORBIDDEN.
                    if (failureMessage != string.Empty)
                    {
                        StepFailed(failureMessage);
                    }
                    else
                    {
                        SetStatus(SynchronizationTaskStatus.Working, false, "Authenticated", -1.0f);
                        StepCompleted();
                    }
                }
            }
            catch (Exception ex)
            {
                Log("CheckPreSync_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("CheckPreSync_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// Requires root BLOBFIELDDOWNLOADNEGOTIATION, otherwise the step fails. The queue is
        /// rebuilt from HAVEBLOBFIELDS/BLOBFIELD entries, skipping any entry missing one of its
        /// three children. An empty queue still completes the step, and StepCompleted then moves on
        /// to the Ralrevia update.
        /// </summary>
        private void BlobFieldsNegotiateDownload_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("BlobFieldsNegotiateDownload_GetResponseCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                XmlDocument document = new XmlDocument();
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)asyncState[0]).EndGetResponse(asyncResult))
                {
                    using (Stream stream = httpWebResponse.GetResponseStream())
                    {
                        try
                        {
                            document.Load(stream);
                        }
                        catch (Exception ex)
                        {
                            Log("BlobFieldsNegotiateDownload_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                            document = null;
                        }
                    }
                }
                if (document == null ||
                    document.DocumentElement == null ||
                    document.DocumentElement.Name != "BLOBFIELDDOWNLOADNEGOTIATION")
                {
                    StepFailed("Failed to negotiate binary data download");
                }
                else
                {
                    // A new list replaces any earlier queue, and the count below is taken from it.
                    // Values use InnerText untrimmed, so they reach the URL builder exactly as
                    // sent.
                    mBlobFieldDownloadQueue = new List<(string, string, string)>();
                    XmlElement tableNameElement, fieldNameElement, globalIDElement;
                    foreach (XmlElement blobElement in document.DocumentElement.SelectNodes("HAVEBLOBFIELDS/BLOBFIELD"))
                    {
                        tableNameElement = (XmlElement)blobElement.SelectSingleNode("TABLENAME");
                        fieldNameElement = (XmlElement)blobElement.SelectSingleNode("FIELDNAME");
                        globalIDElement = (XmlElement)blobElement.SelectSingleNode("GLOBALID");
                        if (tableNameElement != null &&
                            fieldNameElement != null &&
                            globalIDElement != null)
                        {
                            mBlobFieldDownloadQueue.Add((tableNameElement.InnerText, fieldNameElement.InnerText, globalIDElement.InnerText));
                        }
                    }
                    mNbBlobFieldsToDownload = mBlobFieldDownloadQueue.Count;

                    SetStatus(SynchronizationTaskStatus.Working, false, "Preparing for binary data synchronization ...", -1.0f);

                    StepCompleted();
                }
            }
            catch (Exception ex)
            {
                Log("BlobFieldsNegotiateDownload_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("BlobFieldsNegotiateDownload_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// Starts from a fixed skeleton whose IDENTIFICATION section
        /// DataManager.FillIdentificationSection fills. Every blob with a non-blank storage path
        /// gets an entry. HASHSTRING is the uppercase hex SHA-256 of the stored file, or empty when
        /// the file is missing or unreadable. Reading a file also writes its bytes into the
        /// database field through UpdateBlobField.
        /// </summary>
        private XmlDocument GenerateBlobFieldDownloadNegotiationDocument()
        {
            XmlDocument document = new XmlDocument();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            sb.AppendLine("<BLOBFIELDDOWNLOADNEGOTIATION>");
            sb.AppendLine("<IDENTIFICATION></IDENTIFICATION>");
            sb.AppendLine("<NEEDBLOBFIELDS></NEEDBLOBFIELDS>");
            sb.AppendLine("</BLOBFIELDDOWNLOADNEGOTIATION>");
            document.LoadXml(sb.ToString());
            DataManager.FillIdentificationSection(document);

            XmlElement needBlobFieldsElement = (XmlElement)document.DocumentElement.SelectSingleNode("NEEDBLOBFIELDS");
            List<(string, string, string)> blobList = DataManager.GetBlobList();
            // One SHA256 instance hashes every file in turn and is disposed after the loop.
            using (SHA256 sha256 = SHA256.Create())
            {
                foreach ((string tableName, string fieldName, string globalID) in blobList)
                {
                    string fileFullPath = mApplicationData.GetBlobStorageFileFullPath(tableName, fieldName, globalID);
                    if (!string.IsNullOrWhiteSpace(fileFullPath))
                    {
                        string hashString = string.Empty;
                        if (File.Exists(fileFullPath))
                        {
                            try
                            {
                                byte[] fileData = File.ReadAllBytes(fileFullPath);
                                byte[] hash = sha256.ComputeHash(fileData);
                                if (hash != null)
                                {
                                    // Each byte becomes two uppercase hex digits, so 0x0A, 0xFF
                                    // gives "0AFF". A 32-byte digest always yields 64 characters.
                                    hashString = string.Join(string.Empty, hash.Select(x => x.ToString("X2")));
                                }
                                // Runs only after the file was read and hashed. An exception in
                                // reading, hashing or this update resets the hash to empty, so the
                                // entry is still listed but without a hash.
                                DataManager.UpdateBlobField(tableName, fieldName, globalID, fileData);
                            }
                            catch (Exception ex)
                            {
                                hashString = string.Empty;
                                Log("GenerateBlobFieldDownloadNegotiationDocument X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                            }
                        }

                        // Values go into CDATA sections, so table names, field names and IDs are
                        // carried verbatim inside each BLOBFIELD element.
                        XmlElement blobElement = document.CreateElement("BLOBFIELD");
                        XmlElement childElement = document.CreateElement("TABLENAME");
                        childElement.AppendChild(document.CreateCDataSection(tableName));
                        blobElement.AppendChild(childElement);
                        childElement = document.CreateElement("FIELDNAME");
                        childElement.AppendChild(document.CreateCDataSection(fieldName));
                        blobElement.AppendChild(childElement);
                        childElement = document.CreateElement("GLOBALID");
                        childElement.AppendChild(document.CreateCDataSection(globalID));
                        blobElement.AppendChild(childElement);
                        childElement = document.CreateElement("HASHSTRING");
                        childElement.AppendChild(document.CreateCDataSection(hashString));
                        blobElement.AppendChild(childElement);
                        needBlobFieldsElement.AppendChild(blobElement);
                    }
                }
            }
            return document;
        }

        /// <summary>
        /// Writes the prepared gzipped logbook document. The status moves from "Uploading ..." to
        /// "Processing on the server ..." while the reply is awaited.
        /// </summary>
        private void SynchronizingLogbookData_GetRequestStreamCallback(IAsyncResult asyncResult)
        {
            Log("SynchronizingLogbookData_GetRequestStreamCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                HttpWebRequest httpWebRequest = (HttpWebRequest)asyncState[0];
                AsyncCallback sendHandler = (AsyncCallback)asyncState[1];
                byte[] data = (byte[])asyncState[2];

                using (Stream stream = httpWebRequest.EndGetRequestStream(asyncResult))
                {
                    SetStatus(SynchronizationTaskStatus.Working, false, "Uploading ...", -1.0f);
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }

                SetStatus(SynchronizationTaskStatus.Working, false, "Processing on the server ...", -1.0f);
                httpWebRequest.BeginGetResponse(sendHandler, new object[] { httpWebRequest });
            }
            catch (Exception ex)
            {
                Log("SynchronizingLogbookData_GetRequestStreamCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("SynchronizingLogbookData_GetRequestStreamCallback E", string.Empty);
        }

        /// <summary>
        /// Streams the reply to a temporary .gz file in 32 KB chunks and decompresses it to a
        /// temporary .sqlite file. Only a copy that passes validation replaces the live logbook,
        /// which is then reconnected. The user id read during presync reaches ApplicationData only
        /// on this success path.
        /// </summary>
        private void SynchronizingLogbookData_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("SynchronizingLogbookData_GetResponseCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                string fileName = mApplicationData.GetFullPathInTemporaryFolder("mylogbook.gz");
                string extractedFileName = mApplicationData.GetFullPathInTemporaryFolder("mylogbook.sqlite");
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)asyncState[0]).EndGetResponse(asyncResult))
                {
                    using (Stream responseStream = httpWebResponse.GetResponseStream())
                    {
                        // ContentLength is -1 when the server sends no length. Progress then stays
                        // at -1.0f, the value this class passes wherever no fraction is known.
                        long contentLength = httpWebResponse.ContentLength;
                        if (contentLength > 0L)
                        {
                            SetStatus(SynchronizationTaskStatus.Working, false, "Downloading ...", 0.0f);
                        }
                        else
                        {
                            SetStatus(SynchronizationTaskStatus.Working, false, "Downloading ...", -1.0f);
                        }

                        long nbBytesDownloaded = 0;
                        using (Stream localStream = new FileStream(fileName, FileMode.Create))
                        {
                            byte[] buffer = new byte[32768];
                            int bytesRead;
                            while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                nbBytesDownloaded += bytesRead;
                                // A fraction is reported per chunk. With 100000 bytes announced,
                                // the first 32768-byte read reports 0.32768. Reads past the
                                // announced length stop updating, so the reported value never
                                // exceeds 1.
                                if (contentLength > 0L && nbBytesDownloaded <= contentLength)
                                {
                                    SetStatus(SynchronizationTaskStatus.Working, false, "Downloading ...", nbBytesDownloaded / (float)contentLength);
                                }
                                localStream.Write(buffer, 0, bytesRead);
                            }
                        }
                    }
                }

                SetStatus(SynchronizationTaskStatus.Working, false, "Updating the database ...", -1.0f);
                CompressionHelper.GZipDecompressFile(fileName, extractedFileName);
                string validationError = MyLogbookDbValidator.GetValidationError(extractedFileName);
                // An empty string from the validator means valid. Any other text fails the step,
                // and the "Downloaded logbook data is invalid" prefix is what HumanizeErrorMessage
                // matches to show its retry message.
                if (validationError != string.Empty)
                {
                    StepFailed("Downloaded logbook data is invalid (" + validationError + ")");
                }
                else
                {
                    // The copy overwrites the live file before ConnectMyLogbookDb reopens it. The
                    // temporary files stay in the temporary folder and are overwritten by the next
                    // run.
                    File.Copy(extractedFileName, DataManager.MyLogbookDbName, true);
                    DataManager.ConnectMyLogbookDb();
                    SetStatus(SynchronizationTaskStatus.Working, false, "Finished synchronizing changes", -1.0f);
                    if (mDallatixWebUserId != 0)
                    {
                        mApplicationData.UserId = mDallatixWebUserId;
                        mApplicationData.SynchronizeApplicationSettings();
                    }
                    StepCompleted();
                }
            }
            catch (WebException ex)
            {
                Log("SynchronizingLogbookData_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                // A WebException whose message contains 403 and, compared case-insensitively,
                // FORBIDDEN clears the stored user id and saves settings before failing.
                // HumanizeErrorMessage later maps the same message to the credentials text.
                if (ex.Message.Contains("403") && ex.Message.ToUpperInvariant().Contains("FORBIDDEN"))
                {
                    mDallatixWebUserId = 0;
                    mApplicationData.UserId = mDallatixWebUserId;
                    mApplicationData.SynchronizeApplicationSettings();
                }
                StepFailed(ex.Message);
            }
            catch (Exception ex)
            {
                Log("SynchronizingLogbookData_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("SynchronizingLogbookData_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// Same write-then-await pattern for the blob upload negotiation document; the data is the
        /// gzipped hash list.
        /// </summary>
        private void BlobFieldsNegotiateUpload_GetRequestStreamCallback(IAsyncResult asyncResult)
        {
            Log("BlobFieldsNegotiateUpload_GetRequestStreamCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                HttpWebRequest httpWebRequest = (HttpWebRequest)asyncState[0];
                AsyncCallback sendHandler = (AsyncCallback)asyncState[1];
                byte[] data = (byte[])asyncState[2];

                using (Stream stream = httpWebRequest.EndGetRequestStream(asyncResult))
                {
                    SetStatus(SynchronizationTaskStatus.Working, false, "Preparing for binary data synchronization ...", -1.0f);
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }

                SetStatus(SynchronizationTaskStatus.Working, false, "Processing on the server ...", -1.0f);
                httpWebRequest.BeginGetResponse(sendHandler, new object[] { httpWebRequest });
            }
            catch (Exception ex)
            {
                Log("BlobFieldsNegotiateUpload_GetRequestStreamCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("BlobFieldsNegotiateUpload_GetRequestStreamCallback E", string.Empty);
        }

        /// <summary>
        /// Requires root BLOBFIELDUPLOADNEGOTIATION. NEEDBLOBFIELDS entries with all three children
        /// become the upload queue. If the server needs none, StepCompleted goes straight to the
        /// logbook exchange.
        /// </summary>
        private void BlobFieldsNegotiateUpload_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("BlobFieldsNegotiateUpload_GetResponseCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                XmlDocument document = new XmlDocument();
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)asyncState[0]).EndGetResponse(asyncResult))
                {
                    using (Stream stream = httpWebResponse.GetResponseStream())
                    {
                        try
                        {
                            document.Load(stream);
                        }
                        catch (Exception ex)
                        {
                            Log("BlobFieldsNegotiateUpload_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                            document = null;
                        }
                    }
                }
                if (document == null ||
                    document.DocumentElement == null ||
                    document.DocumentElement.Name != "BLOBFIELDUPLOADNEGOTIATION")
                {
                    StepFailed("Failed to negotiate binary data upload");
                }
                else
                {
                    mBlobFieldUploadQueue = new List<(string, string, string)>();
                    XmlElement tableNameElement, fieldNameElement, globalIDElement;
                    foreach (XmlElement blobElement in document.DocumentElement.SelectNodes("NEEDBLOBFIELDS/BLOBFIELD"))
                    {
                        tableNameElement = (XmlElement)blobElement.SelectSingleNode("TABLENAME");
                        fieldNameElement = (XmlElement)blobElement.SelectSingleNode("FIELDNAME");
                        globalIDElement = (XmlElement)blobElement.SelectSingleNode("GLOBALID");
                        if (tableNameElement != null &&
                            fieldNameElement != null &&
                            globalIDElement != null)
                        {
                            mBlobFieldUploadQueue.Add((tableNameElement.InnerText, fieldNameElement.InnerText, globalIDElement.InnerText));
                        }
                    }
                    mNbBlobFieldsToUpload = mBlobFieldUploadQueue.Count;

                    SetStatus(SynchronizationTaskStatus.Working, false, "Preparing for binary data synchronization ...", -1.0f);

                    StepCompleted();
                }
            }
            catch (Exception ex)
            {
                Log("BlobFieldsNegotiateUpload_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("BlobFieldsNegotiateUpload_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// Reads mSynchronizationRequestBlobList, so PrepareOutgoingData must have run first.
        /// Unlike the download document, fields whose file is missing or fails to hash are left out
        /// entirely. Files are hashed by streaming instead of being read into memory, and the
        /// database is not touched.
        /// </summary>
        private XmlDocument GenerateBlobFieldUploadNegotiationDocument()
        {
            XmlDocument document = new XmlDocument();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            sb.AppendLine("<BLOBFIELDUPLOADNEGOTIATION>");
            sb.AppendLine("<IDENTIFICATION></IDENTIFICATION>");
            sb.AppendLine("<HAVEBLOBFIELDS></HAVEBLOBFIELDS>");
            sb.AppendLine("</BLOBFIELDUPLOADNEGOTIATION>");
            document.LoadXml(sb.ToString());
            DataManager.FillIdentificationSection(document);

            XmlElement haveBlobFieldsElement = (XmlElement)document.DocumentElement.SelectSingleNode("HAVEBLOBFIELDS");
            using (SHA256 sha256 = SHA256.Create())
            {
                foreach ((string tableName, string fieldName, string globalID) in mSynchronizationRequestBlobList)
                {
                    string fileFullPath = mApplicationData.GetBlobStorageFileFullPath(tableName, fieldName, globalID);
                    if (!string.IsNullOrWhiteSpace(fileFullPath) && File.Exists(fileFullPath))
                    {
                        string hashString = string.Empty;
                        using (FileStream fileStream = File.OpenRead(fileFullPath))
                        {
                            try
                            {
                                fileStream.Position = 0L;
                                byte[] hash = sha256.ComputeHash(fileStream);
                                if (hash != null)
                                {
                                    hashString = string.Join(string.Empty, hash.Select(x => x.ToString("X2")));
                                }
                            }
                            catch (Exception ex)
                            {
                                hashString = string.Empty;
                                Log("GenerateBlobFieldUploadNegotiationDocument X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                            }
                        }

                        if (hashString != string.Empty)
                        {
                            XmlElement blobElement = document.CreateElement("BLOBFIELD");
                            XmlElement childElement = document.CreateElement("TABLENAME");
                            childElement.AppendChild(document.CreateCDataSection(tableName));
                            blobElement.AppendChild(childElement);
                            childElement = document.CreateElement("FIELDNAME");
                            childElement.AppendChild(document.CreateCDataSection(fieldName));
                            blobElement.AppendChild(childElement);
                            childElement = document.CreateElement("GLOBALID");
                            childElement.AppendChild(document.CreateCDataSection(globalID));
                            blobElement.AppendChild(childElement);
                            childElement = document.CreateElement("HASHSTRING");
                            childElement.AppendChild(document.CreateCDataSection(hashString));
                            blobElement.AppendChild(childElement);
                            haveBlobFieldsElement.AppendChild(blobElement);
                        }
                    }
                }
            }
            return document;
        }

        /// <summary>
        /// Compresses the stored blob file straight into the request stream, matching the
        /// x-upload-content-gzipped header. Disposing the GZipStream writes the gzip trailer into
        /// the body before the response is requested.
        /// </summary>
        private void BlobFieldsSingleUpload_GetRequestStreamCallback(IAsyncResult asyncResult)
        {
            Log("BlobFieldsSingleUpload_GetRequestStreamCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                HttpWebRequest httpWebRequest = (HttpWebRequest)asyncState[0];
                AsyncCallback sendHandler = (AsyncCallback)asyncState[1];
                // Index 2 holds the string[] triple, because POST requests pack {request, response
                // callback, extra}.
                string tableName = ((string[])asyncState[2])[0];
                string fieldName = ((string[])asyncState[2])[1];
                string globalID = ((string[])asyncState[2])[2];

                SetStatus(SynchronizationTaskStatus.Working, false, GetBlobFieldUploadStatusString(), -1.0f);
                using (Stream stream = httpWebRequest.EndGetRequestStream(asyncResult))
                {
                    using (FileStream fileStream = File.OpenRead(mApplicationData.GetBlobStorageFileFullPath(tableName, fieldName, globalID)))
                    {
                        using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Compress))
                        {
                            fileStream.CopyTo(gzipStream);
                        }
                    }
                    stream.Flush();
                }

                SetStatus(SynchronizationTaskStatus.Working, false, GetBlobFieldUploadStatusString(), -1.0f);
                httpWebRequest.BeginGetResponse(sendHandler, new object[] { httpWebRequest });
            }
            catch (Exception ex)
            {
                Log("BlobFieldsSingleUpload_GetRequestStreamCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("BlobFieldsSingleUpload_GetRequestStreamCallback E", string.Empty);
        }

        /// <summary>
        /// The response body is ignored. Reaching this point means EndGetResponse returned, since
        /// HttpWebRequest throws WebException for error statuses. Only then is the queue head
        /// removed, and StepCompleted decides whether another upload follows.
        /// </summary>
        private void BlobFieldsSingleUpload_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("BlobFieldsSingleUpload_GetResponseCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)asyncState[0]).EndGetResponse(asyncResult))
                {
                    httpWebResponse.Close();
                }

                if (mBlobFieldUploadQueue != null && mBlobFieldUploadQueue.Count > 0)
                {
                    mBlobFieldUploadQueue.RemoveAt(0);
                }

                StepCompleted();
            }
            catch (Exception ex)
            {
                Log("BlobFieldsSingleUpload_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("BlobFieldsSingleUpload_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// Example: with 5 to upload and 5 still queued it shows "1 of 5"; after two removals, with
        /// 3 queued, "3 of 5". Before negotiation, or when the total is 0, the generic text is
        /// returned.
        /// </summary>
        private string GetBlobFieldUploadStatusString()
        {
            string str = "Synchronizing binary data ...";
            if (mBlobFieldUploadQueue != null && mNbBlobFieldsToUpload > 0)
            {
                str = string.Format("Synchronizing binary data:|Uploading file ({0} of {1}) ...", mNbBlobFieldsToUpload - mBlobFieldUploadQueue.Count + 1, mNbBlobFieldsToUpload);
            }
            return str;
        }

        /// <summary>
        /// Downloads to master_aircraft.gz, decompresses it and replaces the database file only if
        /// MasterAircraftDbValidator reports no error. ConnectMasterAircraftDb runs either way, so
        /// an invalid download leaves the previous file in use and the step still completes.
        /// </summary>
        private void UpdateMasterAircraftDatabase_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("UpdateMasterAircraftDatabase_GetResponseCallback B", string.Empty);
            try
            {
                string fileName = mApplicationData.GetFullPathInTemporaryFolder("master_aircraft.gz");
                DownloadMasterDatabase(asyncResult, fileName, "Downloading master aircraft database updates ...");
                SetStatus(SynchronizationTaskStatus.Working, false, "Updating the master aircraft database ...", -1.0f);
                string extractedFileName = mApplicationData.GetFullPathInTemporaryFolder("master_aircraft.sqlite");
                CompressionHelper.GZipDecompressFile(fileName, extractedFileName);

                ReplaceMasterDbIfValid(MasterAircraftDbValidator.GetValidationError,
                    extractedFileName, DataManager.MasterAircraftDbName);

                DataManager.ConnectMasterAircraftDb();

                SetStatus(SynchronizationTaskStatus.Working, false, "Finished updating the master aircraft database", -1.0f);
                StepCompleted();
            }
            catch (Exception ex)
            {
                Log("UpdateMasterAircraftDatabase_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UpdateMasterAircraftDatabase_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// Same sequence for the master airport database, with MasterDbValidator and its own
        /// temporary file names.
        /// </summary>
        private void UpdateMasterDatabase_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("UpdateMasterDatabase_GetResponseCallback B", string.Empty);
            try
            {
                string fileName = mApplicationData.GetFullPathInTemporaryFolder("master.gz");
                DownloadMasterDatabase(asyncResult, fileName, "Downloading master airport database updates...");
                SetStatus(SynchronizationTaskStatus.Working, false, "Updating the master airport database ...", -1.0f);
                string extractedFileName = mApplicationData.GetFullPathInTemporaryFolder("master.sqlite");
                CompressionHelper.GZipDecompressFile(fileName, extractedFileName);

                ReplaceMasterDbIfValid(MasterDbValidator.GetValidationError,
                    extractedFileName, DataManager.MasterDbName);

                DataManager.ConnectMasterDb();

                SetStatus(SynchronizationTaskStatus.Working, false, "Finished updating the master airport database", -1.0f);
                StepCompleted();
            }
            catch (Exception ex)
            {
                Log("UpdateMasterDatabase_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UpdateMasterDatabase_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// Writes the gzipped Ralrevia request and keeps the "Checking for data updates ..." text
        /// while the reply is awaited.
        /// </summary>
        private void UpdateRalreviaDatabase_GetRequestStreamCallback(IAsyncResult asyncResult)
        {
            Log("UpdateRalreviaDatabase_GetRequestStreamCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                HttpWebRequest httpWebRequest = (HttpWebRequest)asyncState[0];
                AsyncCallback sendHandler = (AsyncCallback)asyncState[1];
                byte[] data = (byte[])asyncState[2];

                using (Stream stream = httpWebRequest.EndGetRequestStream(asyncResult))
                {
                    SetStatus(SynchronizationTaskStatus.Working, false, "Checking for data updates ...", -1.0f);
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }

                SetStatus(SynchronizationTaskStatus.Working, false, "Checking for data updates ...", -1.0f);
                httpWebRequest.BeginGetResponse(sendHandler, new object[] { httpWebRequest });
            }
            catch (Exception ex)
            {
                Log("UpdateRalreviaDatabase_GetRequestStreamCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UpdateRalreviaDatabase_GetRequestStreamCallback E", string.Empty);
        }

        /// <summary>
        /// nbBytesDownloaded is declared outside the using blocks so the empty case can be seen
        /// afterwards. A zero-length reply means no update, and decompression and
        /// ApplyRalreviaUpdate are skipped. UpdateAnalysisData runs in both cases, so its
        /// exceptions fail this step.
        /// </summary>
        private void UpdateRalreviaDatabase_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("UpdateRalreviaDatabase_GetResponseCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                string fileName = mApplicationData.GetFullPathInTemporaryFolder("orelupdate.gz");
                string extractedFileName = mApplicationData.GetFullPathInTemporaryFolder("orelupdate.sqlite");
                long nbBytesDownloaded = 0;
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)asyncState[0]).EndGetResponse(asyncResult))
                {
                    using (Stream responseStream = httpWebResponse.GetResponseStream())
                    {
                        long contentLength = httpWebResponse.ContentLength;
                        if (contentLength > 0L)
                        {
                            SetStatus(SynchronizationTaskStatus.Working, false, "Downloading ...", 0.0f);
                        }
                        else
                        {
                            SetStatus(SynchronizationTaskStatus.Working, false, "Downloading ...", -1.0f);
                        }

                        using (Stream localStream = new FileStream(fileName, FileMode.Create))
                        {
                            byte[] buffer = new byte[32768];
                            int bytesRead;
                            while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                nbBytesDownloaded += bytesRead;
                                if (contentLength > 0L && nbBytesDownloaded <= contentLength)
                                {
                                    SetStatus(SynchronizationTaskStatus.Working, false, "Downloading ...", nbBytesDownloaded / (float)contentLength);
                                }
                                localStream.Write(buffer, 0, bytesRead);
                            }
                        }
                    }
                }
                if (nbBytesDownloaded > 0)
                {
                    SetStatus(SynchronizationTaskStatus.Working, false, "Updating application data ...", -1.0f);
                    CompressionHelper.GZipDecompressFile(fileName, extractedFileName);
                    RalreviaUpdateHelper.ApplyRalreviaUpdate(extractedFileName);
                    SetStatus(SynchronizationTaskStatus.Working, false, "Finished updating application data", -1.0f);
                }
                // Runs synchronously on the callback thread with blocking WebClient calls, so the
                // step completes only after every analysis request has finished.
                UpdateAnalysisData();
                StepCompleted();
            }
            catch (Exception ex)
            {
                Log("UpdateRalreviaDatabase_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UpdateRalreviaDatabase_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// The analysis groups come from the AnalysisGateway into the empty analysis database; then the server
        /// computes each variant the user chose to synchronize from the logbook just synchronized.
        /// </summary>
        private void UpdateAnalysisData()
        {
            // Groups are fetched only while the local group list is empty. ToList takes the
            // variant identifiers before any update runs, so the updates cannot alter the sequence
            // being enumerated. Each selected variant costs one gateway request.
            if (AnalysisGroup.List().Count == 0)
            {
                AnalysisGroup.CreateFromXmlNodeList(GetAnalysisGatewayDocument("getanalysisgroups", null).SelectNodes("/analysisgroups/analysisgroup"));
            }
            foreach (string identifier in AnalysisVariant.List().Where(v => v.ShouldBeDownloaded).Select(v => v.Identifier).ToList())
            {
                AnalysisVariant.UpdateFromXmlNode(identifier, GetAnalysisGatewayDocument("getanalysis", identifier).DocumentElement);
            }
        }

        /// <summary>
        /// Synchronous GET through WebClient; the identifier parameter is added only when non-null.
        /// The whole reply is held as a string and parsed with LoadXml, so malformed XML throws
        /// XmlException to the caller.
        /// </summary>
        private static XmlDocument GetAnalysisGatewayDocument(string pAction, string pIdentifier)
        {
            AnalysisGatewayUriBuilder uriBuilder = new AnalysisGatewayUriBuilder();
            uriBuilder.AddParameter("action", pAction);
            if (pIdentifier != null)
            {
                uriBuilder.AddParameter("identifier", pIdentifier);
            }
            XmlDocument document = new XmlDocument();
            using (WebClient webClient = new WebClient())
            {
                document.LoadXml(webClient.DownloadString(ServiceAddress.Resolve(uriBuilder.GetUrlString())));
            }
            return document;
        }

        private void UserFilesNegotiate_GetRequestStreamCallback(IAsyncResult asyncResult)
        {
            Log("UserFilesNegotiate_GetRequestStreamCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                HttpWebRequest httpWebRequest = (HttpWebRequest)asyncState[0];
                AsyncCallback sendHandler = (AsyncCallback)asyncState[1];
                byte[] data = (byte[])asyncState[2];

                using (Stream stream = httpWebRequest.EndGetRequestStream(asyncResult))
                {
                    SetStatus(SynchronizationTaskStatus.Working, false, "Preparing for binary data synchronization ...", -1.0f);
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }

                SetStatus(SynchronizationTaskStatus.Working, false, "Processing on the server ...", -1.0f);
                httpWebRequest.BeginGetResponse(sendHandler, new object[] { httpWebRequest });
            }
            catch (Exception ex)
            {
                Log("UserFilesNegotiate_GetRequestStreamCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UserFilesNegotiate_GetRequestStreamCallback E", string.Empty);
        }

        /// <summary>
        /// Requires root FILENEGOTIATION. HAVEFILES entries with a supported extension fill the
        /// download queue; a missing EXTENSION becomes an empty string, which is also checked for
        /// support. NEEDFILES entries fill the upload queue. Both counters are set here once.
        /// </summary>
        private void UserFilesNegotiate_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("UserFilesNegotiate_GetResponseCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                XmlDocument document = new XmlDocument();
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)asyncState[0]).EndGetResponse(asyncResult))
                {
                    using (Stream stream = httpWebResponse.GetResponseStream())
                    {
                        try
                        {
                            document.Load(stream);
                        }
                        catch (Exception ex)
                        {
                            Log("UserFilesNegotiate_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                            document = null;
                        }
                    }
                }
                if (document == null ||
                    document.DocumentElement == null ||
                    document.DocumentElement.Name != "FILENEGOTIATION")
                {
                    StepFailed("Failed to negotiate binary data sync");
                }
                else
                {
                    mUserFileDownloadQueue = new List<string[]>();
                    mUserFileUploadQueue = new List<string[]>();

                    XmlElement uniqueNameElement, extensionElement;
                    foreach (XmlElement fileElement in document.DocumentElement.SelectNodes("HAVEFILES/FILE"))
                    {
                        uniqueNameElement = (XmlElement)fileElement.SelectSingleNode("UNIQUENAME");
                        extensionElement = (XmlElement)fileElement.SelectSingleNode("EXTENSION");
                        if (uniqueNameElement != null)
                        {
                            string extension = string.Empty;
                            if (extensionElement != null)
                            {
                                extension = extensionElement.InnerText.Trim();
                            }
                            if (mApplicationData.IsUserFileTypeSupportedByExtension(extension))
                            {
                                mUserFileDownloadQueue.Add(new string[] { uniqueNameElement.InnerText, extension });
                            }
                        }
                    }
                    mNbUserFilesToDownload = mUserFileDownloadQueue.Count;
                    foreach (XmlElement fileElement in document.DocumentElement.SelectNodes("NEEDFILES/FILE"))
                    {
                        uniqueNameElement = (XmlElement)fileElement.SelectSingleNode("UNIQUENAME");
                        if (uniqueNameElement != null)
                        {
                            // The extension comes from the local file location. Path.GetExtension
                            // gives ".pdf" for "AB12.pdf" and an empty string when there is none,
                            // and TrimStart drops the dot, giving "pdf" or "".
                            string extension = Path.GetExtension(mApplicationData.GetUserFileLocationForUniqueName(uniqueNameElement.InnerText.Trim())).TrimStart(new char[] { '.' });
                            mUserFileUploadQueue.Add(new string[] { uniqueNameElement.InnerText, extension });
                        }
                    }
                    mNbUserFilesToUpload = mUserFileUploadQueue.Count;

                    SetStatus(SynchronizationTaskStatus.Working, false, "Preparing for binary data synchronization ...", -1.0f);

                    StepCompleted();
                }
            }
            catch (Exception ex)
            {
                Log("UserFilesNegotiate_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UserFilesNegotiate_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// The triple is read at index 1 because GET state is {request, extra}. Every item reuses
        /// the temporary userfile.gz, which FileMode.Create truncates. The file is decompressed
        /// into blob storage and written to the database only when the storage path and folder are
        /// non-blank; otherwise it is skipped but still dequeued.
        /// </summary>
        private void BlobFieldsSingleDownload_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("BlobFieldsSingleDownload_GetResponseCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                string tableName = ((string[])asyncState[1])[0];
                string fieldName = ((string[])asyncState[1])[1];
                string globalID = ((string[])asyncState[1])[2];
                string fileName = mApplicationData.GetFullPathInTemporaryFolder("userfile.gz");

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)asyncState[0]).EndGetResponse(asyncResult))
                {
                    using (Stream responseStream = httpWebResponse.GetResponseStream())
                    {
                        long contentLength = httpWebResponse.ContentLength;
                        if (contentLength > 0L)
                        {
                            SetStatus(SynchronizationTaskStatus.Working, false, GetBlobFieldDownloadStatusString(), 0.0f);
                        }
                        else
                        {
                            SetStatus(SynchronizationTaskStatus.Working, false, GetBlobFieldDownloadStatusString(), -1.0f);
                        }

                        long nbBytesDownloaded = 0;
                        using (Stream localStream = new FileStream(fileName, FileMode.Create))
                        {
                            byte[] buffer = new byte[32768];
                            int bytesRead;
                            while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                nbBytesDownloaded += bytesRead;
                                if (contentLength > 0L && nbBytesDownloaded <= contentLength)
                                {
                                    SetStatus(SynchronizationTaskStatus.Working, false, GetBlobFieldDownloadStatusString(), nbBytesDownloaded / (float)contentLength);
                                }
                                localStream.Write(buffer, 0, bytesRead);
                            }
                        }
                    }
                }
                string gzExtractedFile = mApplicationData.GetBlobStorageFileFullPath(tableName, fieldName, globalID);
                if (!string.IsNullOrWhiteSpace(gzExtractedFile) && !string.IsNullOrWhiteSpace(mApplicationData.EnsureBlobStorageTableFieldFolder(tableName, fieldName)))
                {
                    CompressionHelper.GZipDecompressFile(fileName, gzExtractedFile);
                    // The decompressed file stays in blob storage, and its bytes also go into the
                    // database field, so the file and the field hold the same data.
                    byte[] downloadedData = File.ReadAllBytes(gzExtractedFile);
                    DataManager.UpdateBlobField(tableName, fieldName, globalID, downloadedData);
                }
                if (mBlobFieldDownloadQueue != null && mBlobFieldDownloadQueue.Count > 0)
                {
                    mBlobFieldDownloadQueue.RemoveAt(0);
                }

                StepCompleted();
            }
            catch (Exception ex)
            {
                Log("BlobFieldsSingleDownload_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("BlobFieldsSingleDownload_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// Same arithmetic as the upload text: a total of 4 with 1 still queued shows "4 of 4".
        /// </summary>
        private string GetBlobFieldDownloadStatusString()
        {
            string str = "Synchronizing binary data ...";
            if (mBlobFieldDownloadQueue != null && mNbBlobFieldsToDownload > 0)
            {
                str = string.Format("Synchronizing binary data:|Downloading file ({0} of {1}) ...", mNbBlobFieldsToDownload - mBlobFieldDownloadQueue.Count + 1, mNbBlobFieldsToDownload);
            }
            return str;
        }

        /// <summary>
        /// Saves the reply to userfile.gz, then decompresses it into the user files folder as
        /// uniqueName plus "." and the extension, or the bare name when the extension is empty.
        /// "AB12" with "pdf" gives "AB12.pdf". The head is removed only after the file is written.
        /// </summary>
        private void UserFilesSingleDownload_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("UserFilesSingleDownload_GetResponseCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                string uniqueName = ((string[])asyncState[1])[0];
                string extension = ((string[])asyncState[1])[1];
                string fileName = mApplicationData.GetFullPathInTemporaryFolder("userfile.gz");

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)asyncState[0]).EndGetResponse(asyncResult))
                {
                    using (Stream responseStream = httpWebResponse.GetResponseStream())
                    {
                        long contentLength = httpWebResponse.ContentLength;
                        if (contentLength > 0L)
                        {
                            SetStatus(SynchronizationTaskStatus.Working, false, GetUserFileDownloadStatusString(), 0.0f);
                        }
                        else
                        {
                            SetStatus(SynchronizationTaskStatus.Working, false, GetUserFileDownloadStatusString(), -1.0f);
                        }

                        long nbBytesDownloaded = 0;
                        using (Stream localStream = new FileStream(fileName, FileMode.Create))
                        {
                            byte[] buffer = new byte[32768];
                            int bytesRead;
                            while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                nbBytesDownloaded += bytesRead;
                                if (contentLength > 0L && nbBytesDownloaded <= contentLength)
                                {
                                    SetStatus(SynchronizationTaskStatus.Working, false, GetUserFileDownloadStatusString(), nbBytesDownloaded / (float)contentLength);
                                }
                                localStream.Write(buffer, 0, bytesRead);
                            }
                        }
                    }
                }
                string gzipExtractedFile = mApplicationData.GetFullPathInUserFilesFolder(uniqueName + (extension == string.Empty ? string.Empty : "." + extension));
                CompressionHelper.GZipDecompressFile(fileName, gzipExtractedFile);
                if (mUserFileDownloadQueue != null && mUserFileDownloadQueue.Count > 0)
                {
                    mUserFileDownloadQueue.RemoveAt(0);
                }

                StepCompleted();
            }
            catch (Exception ex)
            {
                Log("UserFilesSingleDownload_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UserFilesSingleDownload_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// Same numbering as the other status texts, based on mNbUserFilesToDownload and the
        /// remaining queue length.
        /// </summary>
        private string GetUserFileDownloadStatusString()
        {
            string str = "Synchronizing binary data ...";
            if (mUserFileDownloadQueue != null && mNbUserFilesToDownload > 0)
            {
                str = string.Format("Synchronizing binary data:|Downloading file ({0} of {1}) ...", mNbUserFilesToDownload - mUserFileDownloadQueue.Count + 1, mNbUserFilesToDownload);
            }
            return str;
        }

        /// <summary>
        /// Builds the local path the same way as the download callback, so uploads and downloads
        /// address the same file. The file is compressed into the request stream, matching the
        /// upload header.
        /// </summary>
        private void UserFilesSingleUpload_GetRequestStreamCallback(IAsyncResult asyncResult)
        {
            Log("UserFilesSingleUpload_GetRequestStreamCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                HttpWebRequest httpWebRequest = (HttpWebRequest)asyncState[0];
                AsyncCallback sendHandler = (AsyncCallback)asyncState[1];
                string uniqueName = ((string[])asyncState[2])[0];
                string extension = ((string[])asyncState[2])[1];

                SetStatus(SynchronizationTaskStatus.Working, false, GetUserFileUploadStatusString(), -1.0f);
                using (Stream stream = httpWebRequest.EndGetRequestStream(asyncResult))
                {
                    using (FileStream fileStream = File.OpenRead(mApplicationData.GetFullPathInUserFilesFolder(uniqueName + (extension == string.Empty ? string.Empty : "." + extension))))
                    {
                        using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Compress))
                        {
                            fileStream.CopyTo(gzipStream);
                        }
                    }
                    stream.Flush();
                }

                SetStatus(SynchronizationTaskStatus.Working, false, GetUserFileUploadStatusString(), -1.0f);
                httpWebRequest.BeginGetResponse(sendHandler, new object[] { httpWebRequest });
            }
            catch (Exception ex)
            {
                Log("UserFilesSingleUpload_GetRequestStreamCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UserFilesSingleUpload_GetRequestStreamCallback E", string.Empty);
        }

        /// <summary>
        /// The body is ignored. A returned response counts as success, and the upload head is
        /// removed before StepCompleted picks the next upload, a download or the finalize step.
        /// </summary>
        private void UserFilesSingleUpload_GetResponseCallback(IAsyncResult asyncResult)
        {
            Log("UserFilesSingleUpload_GetResponseCallback B", string.Empty);
            try
            {
                object[] asyncState = ((object[])asyncResult.AsyncState);
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)asyncState[0]).EndGetResponse(asyncResult))
                {
                    httpWebResponse.Close();
                }

                if (mUserFileUploadQueue != null && mUserFileUploadQueue.Count > 0)
                {
                    mUserFileUploadQueue.RemoveAt(0);
                }

                StepCompleted();
            }
            catch (Exception ex)
            {
                Log("UserFilesSingleUpload_GetResponseCallback X", string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                StepFailed(ex.Message);
            }
            Log("UserFilesSingleUpload_GetResponseCallback E", string.Empty);
        }

        /// <summary>
        /// Numbers uploads as the other texts do, from mNbUserFilesToUpload and the remaining
        /// queue.
        /// </summary>
        private string GetUserFileUploadStatusString()
        {
            string str = "Synchronizing binary data ...";
            if (mUserFileUploadQueue != null && mNbUserFilesToUpload > 0)
            {
                str = string.Format("Synchronizing binary data:|Uploading file ({0} of {1}) ...", mNbUserFilesToUpload - mUserFileUploadQueue.Count + 1, mNbUserFilesToUpload);
            }
            return str;
        }

        #endregion

        #region Task callers

        /// <summary>
        /// Only the three supported types start the chain. Any other value is only logged, so no
        /// status reaches the UI. Start returns once the presync GET has been issued, because the
        /// reachability check before it is synchronous; the rest runs on callback threads.
        /// </summary>
        public void Start()
        {
            switch (mSynchronizationTaskType)
            {
                case SynchronizationTaskType.NormalSynchronization:
                case SynchronizationTaskType.OverwriteLocal:
                case SynchronizationTaskType.OverwriteWeb:
                    Log("Start", mSynchronizationTaskType.ToString());
                    CheckDallatixWebReachability_StartStep();
                    break;

                default:
                    Log("Start", string.Format("Cannot handle this task type: {0}", mSynchronizationTaskType.ToString()));
                    break;
            }
        }

        public void Cancel()
        {
            lock (this)
            {
                if (mSynchronizationTaskStatus == SynchronizationTaskStatus.Working)
                {
                    Log("Cancel", "Not implemented");
                }
            }
        }

        #endregion Task callers

        #region Steps

        /// <summary>
        /// Central transition table. Order: reachability, presync, outgoing data, optional blob
        /// uploads, logbook exchange, blob download negotiation, optional blob downloads, Ralrevia
        /// update, file negotiation, user file uploads then downloads, finalize. At Full scale
        /// pilot-nav reachability and master updates follow. The next step is started by a direct
        /// call, so synchronous steps nest on the stack.
        /// </summary>
        private void StepCompleted()
        {
            Log("StepCompleted B", string.Format("{0} - {1}", mSynchronizationTaskType.ToString(), mSynchronizationTaskStep.ToString()));
            switch (mSynchronizationTaskType)
            {
                case SynchronizationTaskType.NormalSynchronization:
                case SynchronizationTaskType.OverwriteLocal:
                case SynchronizationTaskType.OverwriteWeb:
                    switch (mSynchronizationTaskStep)
                    {
                        case SynchronizationTaskStep.CheckDallatixWebReachability:
                            CheckPreSync_StartStep();
                            break;

                        case SynchronizationTaskStep.CheckPreSync:
                            PrepareOutgoingData_StartStep();
                            break;

                        case SynchronizationTaskStep.PrepareOutgoingData:
                            // An empty blob list skips upload negotiation entirely; the logbook
                            // exchange never waits on binary data that is not referenced.
                            if (mSynchronizationRequestBlobList != null && mSynchronizationRequestBlobList.Count > 0)
                            {
                                BlobFieldsNegotiateUpload_StartStep();
                            }
                            else
                            {
                                SynchronizingLogbookData_StartStep();
                            }
                            break;

                        case SynchronizationTaskStep.BlobFieldsNegotiateUpload:
                            // The negotiate case and the single-upload case use the same test. An
                            // empty negotiation result skips uploads, and the last upload leads
                            // straight to the logbook exchange.
                            if (mBlobFieldUploadQueue != null && mBlobFieldUploadQueue.Count > 0)
                            {
                                BlobFieldsSingleUpload_StartStep();
                            }
                            else
                            {
                                SynchronizingLogbookData_StartStep();
                            }
                            break;

                        case SynchronizationTaskStep.BlobFieldsSingleUpload:
                            if (mBlobFieldUploadQueue != null && mBlobFieldUploadQueue.Count > 0)
                            {
                                BlobFieldsSingleUpload_StartStep();
                            }
                            else
                            {
                                SynchronizingLogbookData_StartStep();
                            }
                            break;

                        case SynchronizationTaskStep.SynchronizingLogbookData:
                            // Download negotiation always follows the logbook exchange, even when
                            // nothing was uploaded.
                            BlobFieldsNegotiateDownload_StartStep();
                            break;

                        case SynchronizationTaskStep.BlobFieldsNegotiateDownload:
                            if (mBlobFieldDownloadQueue != null && mBlobFieldDownloadQueue.Count > 0)
                            {
                                BlobFieldsSingleDownload_StartStep();
                            }
                            else
                            {
                                UpdateRalreviaDatabase_StartStep();
                            }
                            break;

                        case SynchronizationTaskStep.BlobFieldsSingleDownload:
                            if (mBlobFieldDownloadQueue != null && mBlobFieldDownloadQueue.Count > 0)
                            {
                                BlobFieldsSingleDownload_StartStep();
                            }
                            else
                            {
                                UpdateRalreviaDatabase_StartStep();
                            }
                            break;

                        case SynchronizationTaskStep.UpdateRalreviaDatabase:
                            UserFilesNegotiate_StartStep();
                            break;

                        case SynchronizationTaskStep.UserFilesNegotiate:
                            // Uploads drain before downloads. After each upload this same test
                            // runs again, and downloads start only once the upload queue is empty.
                            if (mUserFileUploadQueue != null && mUserFileUploadQueue.Count > 0)
                            {
                                UserFilesSingleUpload_StartStep();
                            }
                            else if (mUserFileDownloadQueue != null && mUserFileDownloadQueue.Count > 0)
                            {
                                UserFilesSingleDownload_StartStep();
                            }
                            else
                            {
                                UserFilesFinalize_StartStep();
                            }
                            break;

                        case SynchronizationTaskStep.UserFilesSingleUpload:
                            if (mUserFileUploadQueue != null && mUserFileUploadQueue.Count > 0)
                            {
                                UserFilesSingleUpload_StartStep();
                            }
                            else if (mUserFileDownloadQueue != null && mUserFileDownloadQueue.Count > 0)
                            {
                                UserFilesSingleDownload_StartStep();
                            }
                            else
                            {
                                UserFilesFinalize_StartStep();
                            }
                            break;

                        case SynchronizationTaskStep.UserFilesSingleDownload:
                            if (mUserFileDownloadQueue != null && mUserFileDownloadQueue.Count > 0)
                            {
                                UserFilesSingleDownload_StartStep();
                            }
                            else
                            {
                                UserFilesFinalize_StartStep();
                            }
                            break;

                        case SynchronizationTaskStep.UserFilesFinalize:
                            // The scale is read from the UI at each transition, so a change during
                            // the run takes effect at the next decision. Basic ends here with
                            // Completed.
                            switch (CurrentScale)
                            {
                                case SynchronizationTaskScale.Full:
                                    CheckPilotNavReachability_StartStep();
                                    break;

                                case SynchronizationTaskScale.Basic:
                                    SetStatus(SynchronizationTaskStatus.Completed, false, "Synchronization completed", -1.0f);
                                    break;
                            }
                            break;

                        case SynchronizationTaskStep.CheckPilotNavReachability:
                            switch (CurrentScale)
                            {
                                case SynchronizationTaskScale.Full:
                                    UpdateMasterDatabase_StartStep();
                                    break;

                                case SynchronizationTaskScale.Basic:
                                    SetStatus(SynchronizationTaskStatus.Completed, false, "Synchronization completed", -1.0f);
                                    break;
                            }
                            break;

                        case SynchronizationTaskStep.UpdateMasterDatabase:
                            switch (CurrentScale)
                            {
                                case SynchronizationTaskScale.Full:
                                    // The aircraft database step runs only when ApplicationData
                                    // reports support; otherwise the run completes after the
                                    // airport database.
                                    if (mApplicationData.IsMasterAircraftSupported)
                                    {
                                        UpdateMasterAircraftDatabase_StartStep();
                                    }
                                    else
                                    {
                                        SetStatus(SynchronizationTaskStatus.Completed, false, "Synchronization completed", -1.0f);
                                    }
                                    break;

                                case SynchronizationTaskScale.Basic:
                                    SetStatus(SynchronizationTaskStatus.Completed, false, "Synchronization completed", -1.0f);
                                    break;
                            }
                            break;

                        case SynchronizationTaskStep.UpdateMasterAircraftDatabase:
                            SetStatus(SynchronizationTaskStatus.Completed, false, "Synchronization completed", -1.0f);
                            break;

                        default:
                            Log("StepCompleted", string.Format("Cannot handle this task step: {0} - {1}", mSynchronizationTaskType, mSynchronizationTaskStep));
                            break;
                    }
                    break;

                default:
                    Log("StepCompleted", string.Format("Cannot handle this task type: {0}", mSynchronizationTaskType));
                    break;
            }
            Log("StepCompleted E", string.Format("{0} - {1}", mSynchronizationTaskType, mSynchronizationTaskStep));
        }

        /// <summary>
        /// Each known step ends the run with Failed and a humanized message, and no further step
        /// starts, so queues keep their remaining items. An Undefined step or unknown type is only
        /// logged, and the status stays as it was.
        /// </summary>
        private void StepFailed(string pErrorMessage)
        {
            Log("StepFailed B", string.Format("{0} - {1} ({2})", mSynchronizationTaskType, mSynchronizationTaskStep, pErrorMessage));
            switch (mSynchronizationTaskType)
            {
                case SynchronizationTaskType.NormalSynchronization:
                case SynchronizationTaskType.OverwriteLocal:
                case SynchronizationTaskType.OverwriteWeb:
                    switch (mSynchronizationTaskStep)
                    {
                        case SynchronizationTaskStep.CheckPilotNavReachability:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.UpdateMasterDatabase:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.CheckDallatixWebReachability:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.CheckPreSync:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.PrepareOutgoingData:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.BlobFieldsNegotiateUpload:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.BlobFieldsSingleUpload:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.SynchronizingLogbookData:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.UserFilesNegotiate:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.BlobFieldsNegotiateDownload:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.BlobFieldsSingleDownload:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.UserFilesSingleUpload:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.UserFilesSingleDownload:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.UserFilesFinalize:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.UpdateRalreviaDatabase:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        case SynchronizationTaskStep.UpdateMasterAircraftDatabase:
                            SetStatus(SynchronizationTaskStatus.Failed, false, HumanizeErrorMessage(pErrorMessage), -1.0f);
                            break;

                        default:
                            Log("StepFailed", string.Format("Cannot handle this task step: {0} - {1}", mSynchronizationTaskType.ToString(), mSynchronizationTaskStep.ToString()));
                            break;
                    }
                    break;

                default:
                    Log("StepFailed", string.Format("Cannot handle this task type: {0}", mSynchronizationTaskType.ToString()));
                    break;
            }
            Log("StepFailed E", string.Format("{0} - {1} ({2})", mSynchronizationTaskType.ToString(), mSynchronizationTaskStep.ToString(), pErrorMessage));
        }

        /// <summary>
        /// Matches on an upper-cased copy but returns the original text when no rule applies. Rules
        /// apply in order: empty, then 403 with FORBIDDEN, then the invalid-logbook prefix, then
        /// GZIP. "The remote server returned an error: (403) Forbidden." becomes the credentials
        /// message.
        /// </summary>
        private string HumanizeErrorMessage(string pMessage)
        {
            string originalMessage = pMessage;
            pMessage = (pMessage ?? string.Empty).ToUpperInvariant();
            if (pMessage == string.Empty)
            {
                originalMessage = "Unknown error happened";
            }
            else if (pMessage.Contains("403") && pMessage.Contains("FORBIDDEN"))
            {
                originalMessage = "Invalid credentials; please check your Email/Password in 'Account Settings'";
            }
            else if (pMessage.Contains("DOWNLOADED LOGBOOK DATA IS INVALID"))
            {
                originalMessage = "Failed downloading logbook data from the server; please try again later";
            }
            else if (pMessage.Contains("GZIP"))
            {
                originalMessage = RalreviaHelper.TextConstants.GZ_ERROR_TEXT;
            }
            return originalMessage;
        }

        #endregion Steps

        #region UI updates

        /// <summary>
        /// On Completed it records LastSynchronizedAt in UTC, and LastFullSynchronizedAt too when
        /// CurrentScale is Full at that moment. It then raises OnSyncComplete before the field and
        /// the UI are updated. The lock keeps the status field and the UI call in step across
        /// callback threads.
        /// </summary>
        private void SetStatus(SynchronizationTaskStatus pSynchronizationTaskStatus, bool pCanCancel, string pText, float pProgressValue)
        {
            if (pSynchronizationTaskStatus == SynchronizationTaskStatus.Completed)
            {
                if (CurrentScale == SynchronizationTaskScale.Full)
                {
                    mApplicationData.LastFullSynchronizedAt = DateTime.UtcNow;
                }
                mApplicationData.LastSynchronizedAt = DateTime.UtcNow;
                OnSyncComplete?.Invoke();
            }

            lock (this)
            {
                mSynchronizationTaskStatus = pSynchronizationTaskStatus;
                if (mSynchronizationTaskUI != null)
                {
                    mSynchronizationTaskUI.SetStatus(pSynchronizationTaskStatus, pCanCancel, pText, pProgressValue);
                }
            }
        }

        #endregion UI updates

        #region Web requests

        /// <summary>
        /// Evaluated on every access, so the UI is asked again at each decision rather than once
        /// per run.
        /// </summary>
        private SynchronizationTaskScale CurrentScale
        {
            get
            {
                if (mSynchronizationTaskUI == null)
                {
                    return SynchronizationTaskScale.Full;
                }
                return mSynchronizationTaskUI.GetScale();
            }
        }
        /// <summary>
        /// Every URL passes through ServiceAddress.Resolve. With a request stream callback it POSTs
        /// and packs state {request, response callback, extra}; without one it GETs and packs
        /// {request, extra}. A null status message shows "Connecting ...". Synchronous errors
        /// propagate to the calling start method.
        /// </summary>
        private void PerformAsynchronousWebRequest(string pUrl, Dictionary<string, string> pAdditionalRequestHeaders, AsyncCallback pGetRequestStreamCallback, AsyncCallback pGetResponseCallback, object pExtraDataForCallbacks, string pStatusMessage)
        {
            Log("PerformAsynchronousWebRequest B", string.Format("GRqSC: {0}; GRsC: {1}; ExtraData: {2};",
                pGetRequestStreamCallback == null ? "no" : "yes",
                pGetResponseCallback == null ? "no" : "yes",
                pExtraDataForCallbacks == null ? "null" : pExtraDataForCallbacks.GetType().ToString()));
            SetStatus(SynchronizationTaskStatus.Working, false, pStatusMessage ?? "Connecting ...", -1.0f);

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(ServiceAddress.Resolve(pUrl));
            if (pAdditionalRequestHeaders != null)
            {
                foreach (string headerKey in pAdditionalRequestHeaders.Keys)
                {
                    // Only custom x- headers are passed. WebHeaderCollection.Add on an
                    // HttpWebRequest throws ArgumentException for restricted headers such as
                    // Content-Type.
                    httpWebRequest.Headers.Add(headerKey, pAdditionalRequestHeaders[headerKey]);
                }
            }

            if (pGetRequestStreamCallback != null)
            {
                httpWebRequest.Method = "POST";
                httpWebRequest.BeginGetRequestStream(pGetRequestStreamCallback, new object[] { httpWebRequest, pGetResponseCallback, pExtraDataForCallbacks });
            }
            else
            {
                httpWebRequest.Method = "GET";
                httpWebRequest.BeginGetResponse(pGetResponseCallback, new object[] { httpWebRequest, pExtraDataForCallbacks });
            }
            Log("PerformAsynchronousWebRequest E", string.Empty);

        }

        /// <summary>
        /// A blocking check that appends "&amp;ca=yes", so the URL must already carry a query
        /// string, as both callers' URLs do. The reply is trimmed and upper-cased, so "yes\n"
        /// counts as true and any other text as false. Network errors throw to the caller.
        /// </summary>
        private static bool IsMasterUpdateAvailable(string pUpdateUrl)
        {
            bool result;
            using (WebClient webClient = new WebClient())
            {
                result = ((webClient.DownloadString(ServiceAddress.Resolve(pUpdateUrl) + "&ca=yes") ?? string.Empty).Trim().ToUpperInvariant() == "YES");
            }
            return result;
        }

        /// <summary>
        /// Streaming helper for both master downloads. It writes 32 KB chunks to the given file,
        /// which FileMode.Create truncates first, and reports progress as the logbook download
        /// does.
        /// </summary>
        private void DownloadMasterDatabase(IAsyncResult asyncResult, string downloadedFileName, string message)
        {
            using (HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)((object[])asyncResult.AsyncState)[0]).EndGetResponse(asyncResult))
            {
                using (Stream responseStream = httpWebResponse.GetResponseStream())
                {
                    long contentLength = httpWebResponse.ContentLength;
                    if (contentLength > 0L)
                    {
                        SetStatus(SynchronizationTaskStatus.Working, false, message, 0.0f);
                    }
                    else
                    {
                        SetStatus(SynchronizationTaskStatus.Working, false, message, -1.0f);
                    }

                    long nbBytesDownloaded = 0;
                    using (Stream localStream = new FileStream(downloadedFileName, FileMode.Create))
                    {
                        byte[] buffer = new byte[32768];
                        int bytesRead;
                        while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            nbBytesDownloaded += bytesRead;
                            if (contentLength > 0L && nbBytesDownloaded <= contentLength)
                            {
                                SetStatus(SynchronizationTaskStatus.Working, false, message, nbBytesDownloaded / (float)contentLength);
                            }
                            localStream.Write(buffer, 0, bytesRead);

                            if (CurrentScale == SynchronizationTaskScale.Basic)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same convention as the logbook validator, where an empty string means valid. An
        /// invalid file leaves the existing database untouched and raises no error, so callers
        /// continue as if updated.
        /// </summary>
        private void ReplaceMasterDbIfValid(Func<string, string> validator, string extractedFileName, string masterDbName)
        {
            if (validator(extractedFileName) == string.Empty)
            {
                // copy to rename from mastertemp to master
                File.Copy(extractedFileName, masterDbName, true);
            }
        }
        #endregion Web requests

        #region Debug logging

        /// <summary>
        /// Opens, appends and closes the file for each line, so an entry is on disk once Log
        /// returns. Each line is the local time with milliseconds, then where and what, separated
        /// by " | ". Any write error is discarded, so logging can never fail a step.
        /// </summary>
        private void Log(string pWhere, string pWhat)
        {
            lock (mLogLock)
            {
                try
                {
                    using (StreamWriter sw = File.AppendText(mLogFileName))
                    {
                        sw.WriteLine("{0} | {1} | {2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), pWhere, pWhat);
                    }
                }
                catch
                {
                }
            }
        }
        #endregion Debug logging

        #region Nested classes
        /// <summary>
        /// Working covers every intermediate update. Completed and Failed are the states this class
        /// sets when a run ends, and NotExecuted is set only by the constructor.
        /// </summary>
        public enum SynchronizationTaskStatus
        {
            NotExecuted,
            Working,
            Failed,
            Cancelled,
            Completed
        }

        /// <summary>
        /// Undefined is refused by Start, StepCompleted and StepFailed. The other three share one
        /// step chain and differ in the outgoing document and the sync URL.
        /// </summary>
        public enum SynchronizationTaskType
        {
            Undefined,
            NormalSynchronization,
            OverwriteLocal,
            OverwriteWeb
        }

        /// <summary>
        /// Full adds the pilot-nav reachability and master database steps after user files, while
        /// Basic completes after UserFilesFinalize. With no UI the scale is Full.
        /// </summary>
        public enum SynchronizationTaskScale
        {
            Full,
            Basic,
            // No full sync is wanted: DataManager.IsFullSyncRecommended stays false.
            Disabled
        }

        /// <summary>
        /// Declaration order differs from execution order, which StepCompleted alone defines. Names
        /// appear in log lines through ToString, so renaming a member changes the log output.
        /// </summary>
        private enum SynchronizationTaskStep
        {
            Undefined,
            CheckPilotNavReachability,
            UpdateMasterDatabase,
            CheckDallatixWebReachability,
            CheckPreSync,
            PrepareOutgoingData,
            BlobFieldsNegotiateUpload,
            BlobFieldsSingleUpload,
            SynchronizingLogbookData,
            BlobFieldsNegotiateDownload,
            BlobFieldsSingleDownload,
            UpdateRalreviaDatabase,
            UpdateMasterAircraftDatabase,
            UserFilesNegotiate,
            UserFilesSingleUpload,
            UserFilesSingleDownload,
            UserFilesFinalize
        }

        #endregion Nested classes

        #endregion Methods
    }
}
