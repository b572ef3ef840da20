/*
 * Obtains a map URL from a remote client support handler through a chain of steps: a host
 * reachability check, a request that starts a job and returns its run id, a status poll repeated
 * every second until the job is ready, and a final request whose body is the map URL.
 * mBuildMapUrlStep records the running step, and StepCompleted uses it to start the next one.
 * StepFailed reports failures through IMapUrlBuilderUI. The whole chain runs synchronously inside
 * BuildMapUrl, including the sleeps, so the caller reads MapUrl or IsMapUrlBuilded after it
 * returns. Success is not reported to the UI.
 */
namespace Dallatix.Core {
    using System;
    using System.IO;
    using System.Net;
    using System.Threading;

    using TinyIoC;


    public class MapUrlBuilder {
        /// <summary>
        /// These are listed in the order they run; StepCompleted switches on the current value to
        /// pick the next step.
        /// </summary>
        private enum BuildMapUrlStep {
            CheckDallatixWebReachability,
            GetJobRunId,
            BuildMapUrl,
            GetMapUrl,
        }

        public enum MapType {
            Airport,
            MasterAirport,
            Flight,
            Log
        }

        /// <summary>
        /// This receives failure messages only.
        /// </summary>
        private IMapUrlBuilderUI mIMapUrlBuilderUI;

        private ApplicationData mApplicationData;

        private BuildMapUrlStep mBuildMapUrlStep;
        private MapType mMapType;
        private int mMapId;

        private int mJobRunId;
        /// <summary>
        /// This is the last poll result. A value of 0 means poll again, 1 means the output is
        /// ready, and anything else, including -1 for a non-numeric reply, fails.
        /// </summary>
        private int mMapBuilderStatus;
        private string mMapUrl;

        public string MapUrl { get { return mMapUrl; } }
        /// <summary>
        /// mMapUrl is not cleared when BuildMapUrl starts, so this can still be true from an
        /// earlier successful call.
        /// </summary>
        public bool IsMapUrlBuilded { get { return !string.IsNullOrEmpty(mMapUrl); } }

        private string mClientSupportHandlerPage = "DallatixClientSupportHandler.aspx";

        public MapUrlBuilder(IMapUrlBuilderUI pIMapUrlBuilderUI) {
            mIMapUrlBuilderUI = pIMapUrlBuilderUI;
            // ApplicationData is resolved once here, and its UserAuthenticationToken is put into
            // every request URL as the uat parameter.
            mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
        }

        private string BuildJobRunIdUrl() {
            string buildJobRunIdUrl = String.Empty;
            string UrlBase = string.Format("{0}{1}?uat={2}&what={3}", "https://www.flightlogweb.example/", mClientSupportHandlerPage, mApplicationData.UserAuthenticationToken, "maps");

            switch (mMapType) {
                case MapType.Airport:
                    buildJobRunIdUrl = string.Format("{0}&action={1}&airportid={2}", UrlBase, "async_kml_for_airport", mMapId);
                    break;
                case MapType.MasterAirport:
                    buildJobRunIdUrl = string.Format("{0}&action={1}&master_airport_id={2}", UrlBase, "async_kml_for_airport", mMapId);
                    break;
                case MapType.Flight:
                    buildJobRunIdUrl = string.Format("{0}&action={1}&xid={2}", UrlBase, "async_kml_for_flight", mMapId);
                    break;
                case MapType.Log:
                    // The Log variant uses fixed display parameters and does not include mMapId.
                    buildJobRunIdUrl = string.Format("{0}&action={1}&showRoutes={2}&showAirports={3}&ffVariant={4}&ffColorMin={5}&ffColorMax={6}&rfVariant={7}&rfColorMin={8}&rfColorMax={9}&airportIconSize={10}&fe={11}",
                                                UrlBase, "async_kml_for_log", "1", "1", "0", "%230000ff", "%23ff0000", "1", "%230000ff", "%23ff0000", "1", "RECORDTYPES");
                    break;
                // An unlisted map type leaves the URL empty.
                default:
                    break;
            }
            return buildJobRunIdUrl;
        }

        private string BuildMapBuilderUrl() {
            string buildMapBuilderUrl = String.Empty;
            // This is the poll URL; it depends on mJobRunId having been set by
            // GetJobRunId_StartStep.
            buildMapBuilderUrl = string.Format("{0}{1}?uat={2}&what={3}&action={4}&jobrunid={5}",
                                                "https://www.flightlogweb.example/", mClientSupportHandlerPage, mApplicationData.UserAuthenticationToken, "asyncjob", "poll", mJobRunId);
            return buildMapBuilderUrl;
        }

        private string BuildGetMapUrl() {
            string getMapUrl = String.Empty;

            // This differs from the poll URL only in its action, which fetches the finished job's
            // output text.
            getMapUrl = string.Format("{0}{1}?uat={2}&what={3}&action={4}&jobrunid={5}",
                                                "https://www.flightlogweb.example/", mClientSupportHandlerPage, mApplicationData.UserAuthenticationToken, "asyncjob", "get_outputtext", mJobRunId);
            return getMapUrl;
        }

        public void BuildMapUrl(MapType pMapType, int pMapId) {
            mMapType = pMapType;
            mMapId = pMapId;

            CheckDallatixWebReachability_StartStep();
        }

        private void CheckDallatixWebReachability_StartStep() {
            mBuildMapUrlStep = BuildMapUrlStep.CheckDallatixWebReachability;
            try {
                // StepCompleted runs the later steps from inside this try, so an exception thrown
                // anywhere in the chain ends up in this catch and is reported with its message.
                var reachabilityCheck = TinyIoCContainer.Current.Resolve<Network.Reachability>();

                if (reachabilityCheck.IsHostReachable("www.flightlogweb.example")) {
                    StepCompleted();
                } else {
                    StepFailed("Remote server is unreachable. Please check your network connection.");
                }
            }
            catch (Exception e) {
                StepFailed(e.Message);
            }
        }

        private void GetJobRunId_StartStep() {
            mBuildMapUrlStep = BuildMapUrlStep.GetJobRunId;
            string buildJobRunIdUrl = BuildJobRunIdUrl();
            string jobRunIdString = ResponseStringFromUrl(buildJobRunIdUrl);
            // A reply that is not a number, including an empty body, becomes -1 and is treated as
            // a failure.
            mJobRunId = Int32.TryParse(jobRunIdString, out mJobRunId) ? mJobRunId : -1;

            if (mJobRunId == -1) {
                StepFailed("Can't generate a map. Please try again later");
            } else {
                StepCompleted();
            }
        }

        private void BuildMapUrl_StartStep() {
            mBuildMapUrlStep = BuildMapUrlStep.BuildMapUrl;
            string postJobUrl = BuildMapBuilderUrl();
            string mapBuilderStatusString = ResponseStringFromUrl(postJobUrl);
            // A reply that is not a number becomes -1 here as well, so it falls into the failure
            // branch.
            mMapBuilderStatus = Int32.TryParse(mapBuilderStatusString, out mMapBuilderStatus) ? mMapBuilderStatus : -1;

            if ((mMapBuilderStatus == 0) || (mMapBuilderStatus == 1)) {
                StepCompleted();
            } else {
                StepFailed("Can't generate a map. Please try again later");
            }
        }

        private void GetMapUrl_StartStep() {
            mBuildMapUrlStep = BuildMapUrlStep.GetMapUrl;
            string mapUrl = BuildGetMapUrl();
            // The response body is taken as the map URL without further checks; only an empty body
            // counts as failure.
            mMapUrl = ResponseStringFromUrl(mapUrl);

            if (!string.IsNullOrEmpty(mMapUrl)) {
                StepCompleted();
            } else {
                StepFailed("Can't generate a map. Please try again later");
            }
        }

        private void StepCompleted() {
            switch (mBuildMapUrlStep) {
                case BuildMapUrlStep.CheckDallatixWebReachability:
                    GetJobRunId_StartStep();
                    break;
                case BuildMapUrlStep.GetJobRunId:
                    BuildMapUrl_StartStep();
                    break;
                case BuildMapUrlStep.BuildMapUrl:
                    // Each repeated poll re-enters through StepCompleted, so a long wait deepens
                    // the call stack by one poll per second.
                    if (mMapBuilderStatus == 0) {
                        Thread.Sleep(1000);
                        BuildMapUrl_StartStep();
                    } else if (mMapBuilderStatus == 1) {
                            GetMapUrl_StartStep();
                    }
                    break;
                // This is the last step: nothing follows, and the result stays in mMapUrl.
                case BuildMapUrlStep.GetMapUrl:
                    break;
                default:
                    break;
            }
        }

        private void StepFailed(string pErrorMessage) {
            mIMapUrlBuilderUI.DisplayMapUrlBuilderMessage(pErrorMessage);
        }

        private string ResponseStringFromUrl(string pUrl) {
            string responseString = string.Empty;

            // Only reading the body is inside the local try, where a failure yields an empty
            // string. Errors from creating the request or from GetResponse propagate up the step
            // chain to the catch in the reachability step.
            var request = (HttpWebRequest)WebRequest.Create(pUrl);
            var response = (HttpWebResponse)request.GetResponse();

            try {
                Stream receiveStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(receiveStream);
                responseString = readStream.ReadToEnd();
            } catch (Exception) {
                responseString = string.Empty;
            }
            return responseString;
        }
    }
}
