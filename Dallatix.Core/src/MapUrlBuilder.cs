/*
 * Obtains a map for an airport, master airport, flight or the whole log from the remote web
 * service and exposes it through MapUrl. BuildMapUrl starts a fixed chain of steps: check that the
 * host is reachable, request a job run id, poll the job once a second until it reports finished,
 * then fetch its output text. Each step records itself in mBuildMapUrlStep and then calls
 * StepCompleted, which starts the next step, or StepFailed, which stops the chain and shows a
 * message through the IMapUrlBuilderUI. Everything runs synchronously on the caller's thread,
 * including the waits between polls.
 */
using System;
using System.Net;
using System.IO;
using System.Threading;
using Dallatix.Core.Earth;
using Dallatix.Core.Network;
using System.Drawing;

namespace Dallatix.Core
{
  public class MapUrlBuilder
  {
    public enum MapType
    {
      Airport,
      MasterAirport,
      Flight,
      Log
    }

    private enum BuildMapUrlStep
    {
      CheckDallatixWebReachability,
      GetJobRunId,
      BuildMapUrl,
      GetMapUrl
    }

    /// <summary>
    /// Assigned only in the last step, so it keeps any earlier value until a later build reaches
    /// that step.
    /// </summary>
    public string MapUrl { get; private set; }

    public bool IsMapUrlBuilt
    {
      get { return !string.IsNullOrEmpty(MapUrl); }
    }

    /// <summary>
    /// With no configuration passed, GoogleEarthConfiguration.Default is used. ApplicationData
    /// comes from the TinyIoC container and supplies the authentication token and the temporary
    /// folder.
    /// </summary>
    public MapUrlBuilder(IMapUrlBuilderUI pIMapUrlBuilderUI, GoogleEarthConfiguration pGoogleEarthConfiguration = null)
    {
      mIMapUrlBuilderUI = pIMapUrlBuilderUI;
      mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
      mGoogleEarthConfiguration = pGoogleEarthConfiguration ?? GoogleEarthConfiguration.Default;
    }

    /// <summary>
    /// Produces the URL that starts a server job. The map type picks the action name and the
    /// parameter that carries mMapId. For MapType.Log, mMapId is not sent; the map is described by
    /// the configuration and the current log filter instead.
    /// </summary>
    private string BuildJobRunIdUrl()
    {
      // Build the job run id URL.
      var tUrl = string.Empty;

      var tStandardUrl = string.Format(
      "{0}{1}?uat={2}&what={3}",
        mDallatixWebUrl,
        mClientSupportHandlerPage,
        mApplicationData.UserAuthenticationToken,
        "maps");

      switch (mMapType)
      {
        case MapType.Airport:
          {
            tUrl = string.Format(
              "{0}&action={1}&airportid={2}&ISEARTH={3}",
                tStandardUrl,
                "async_kml_for_airport",
                mMapId,
                mGoogleEarthConfiguration.IsForGoogleEarth ? "1" : "0");
            break;
          }

        case MapType.MasterAirport:
          {
            tUrl = string.Format(
              "{0}&action={1}&master_airport_id={2}&ISEARTH={3}",
                tStandardUrl,
                "async_kml_for_airport",
                mMapId,
                mGoogleEarthConfiguration.IsForGoogleEarth ? "1" : "0");
            break;
          }

        case MapType.Flight:
          {
            tUrl = string.Format(
              "{0}&action={1}&xid={2}&ISEARTH={3}",
                tStandardUrl,
                "async_kml_for_flight",
                mMapId,
                mGoogleEarthConfiguration.IsForGoogleEarth ? "1" : "0");
            break;
          }

        case MapType.Log:
          {
            // Colors are turned into HTML color text and escaped with Uri.EscapeDataString, so a
            // leading # is sent as %23 rather than starting a URL fragment. The filter expression
            // is escaped the same way, with null sent as an empty value.
            tUrl = string.Format(
              "{0}&action={1}&showRoutes={2}&showAirports={3}&ffVariant={4}&ffColorMin={5}&ffColorMax={6}&rfVariant={7}&rfColorMin={8}&rfColorMax={9}&airportIconSize={10}&fe={11}&ISEARTH={12}",
                tStandardUrl,
                "async_kml_for_log",
                mGoogleEarthConfiguration.ShowRoutes ? "1" : "0",
                mGoogleEarthConfiguration.ShowAirports ? "1" : "0",
                ((int)mGoogleEarthConfiguration.FFVariant).ToString(),
                Uri.EscapeDataString(ColorTranslator.ToHtml(mGoogleEarthConfiguration.MinColor)),
                Uri.EscapeDataString(ColorTranslator.ToHtml(mGoogleEarthConfiguration.MaxColor)),
                ((int)mGoogleEarthConfiguration.RFVariant).ToString(),
                Uri.EscapeDataString(ColorTranslator.ToHtml(mGoogleEarthConfiguration.MinColor)),
                Uri.EscapeDataString(ColorTranslator.ToHtml(mGoogleEarthConfiguration.MaxColor)),
                ((int)mGoogleEarthConfiguration.AirportHighlightOption).ToString(),
                Uri.EscapeDataString(LogFilter.LogbookFilter.Instance.FilterExpression ?? string.Empty),
                mGoogleEarthConfiguration.IsForGoogleEarth ? "1" : "0");
            break;
          }
      }

      return tUrl;
    }

    /// <summary>
    /// Polling URL: the same base and token as the job request, plus the job run id parsed in
    /// GetJobRunId_StartStep, so it is only meaningful after that step succeeded.
    /// </summary>
    private string BuildMapBuilderUrl()
    {
      var tUrl = string.Format(
        "{0}{1}?uat={2}&what={3}&action={4}&jobrunid={5}",
          mDallatixWebUrl,
          mClientSupportHandlerPage,
          mApplicationData.UserAuthenticationToken,
          "asyncjob",
          "poll",
          mJobRunId);

      return tUrl;
    }

    /// <summary>
    /// Differs from the polling URL only in its action, which asks for the job's output text.
    /// </summary>
    private string BuildGetMapUrl()
    {
      var tUrl = string.Format(
        "{0}{1}?uat={2}&what={3}&action={4}&jobrunid={5}",
          mDallatixWebUrl,
          mClientSupportHandlerPage,
          mApplicationData.UserAuthenticationToken,
          "asyncjob",
          "get_outputtext",
          mJobRunId);

      return tUrl;
    }

    /// <summary>
    /// Initiates map URL building step in the iterative approach
    /// </summary>
    public void BuildMapUrl(MapType pMapType, int pMapId)
    {
      // Type and id must be stored before the chain starts, because BuildJobRunIdUrl reads them in
      // the second step.
      mMapType = pMapType;
      mMapId = pMapId;
      CheckDallatixWebReachability_StartStep();
    }

    private void CheckDallatixWebReachability_StartStep()
    {
      mBuildMapUrlStep = BuildMapUrlStep.CheckDallatixWebReachability;

      try
      {
        // StepCompleted is called inside this try, so every later step also runs within it. An
        // exception thrown anywhere in the chain, such as a failed web request, ends up in this
        // catch and its message is shown through StepFailed.
        var tIsHostReachable = TinyIoC.TinyIoCContainer.Current.Resolve<Reachability>().IsHostReachable("www.logbookweb.example");
        if (tIsHostReachable)
        {
          StepCompleted();
        }
        else
        {
          StepFailed("Remote server is unreachable. Please check your network connection.");
        }
      }
      catch (Exception tException)
      {
        StepFailed(tException.Message);
        return;
      }
    }

    private void GetJobRunId_StartStep()
    {
      // The response is expected to be a plain integer, and text that does not parse becomes -1,
      // which ends the chain. For example, "1034059188" becomes the job run id, while an empty
      // response from a failed read gives -1.
      mBuildMapUrlStep = BuildMapUrlStep.GetJobRunId;

      // Build the job run id URL
      var tUrl = BuildJobRunIdUrl();

      // Submit a job run ID request.
      var tText = ResponseStringFromUrl(tUrl);

      // Parse the job run id request result.
      // Ex: 1034059188
      //
      // Interpret results.
      mJobRunId = int.TryParse(tText, out mJobRunId) ? mJobRunId : -1;

      // Verify if the job run id is available..
      if (mJobRunId == -1)
      {
        StepFailed("Can't generate a map. Please try again later");
        return;
      }

      StepCompleted();
    }

    private void BuildMapUrl_StartStep()
    {
      mBuildMapUrlStep = BuildMapUrlStep.BuildMapUrl;

      // Build the map builder URL.
      var tUrl = BuildMapBuilderUrl();

      // Submit a map builder request.
      var tText = ResponseStringFromUrl(tUrl);

      // Parse the map builder URL result.
      // Ex: 0 or 1
      //
      // Interpret results.
      mMapBuilderStatus = int.TryParse(tText, out mMapBuilderStatus) ? mMapBuilderStatus : -1;

      // Verify if we should retry (if 0) or if we're finished (if 1)..
      switch (mMapBuilderStatus)
      {
        // Both 0 and 1 count as success here; StepCompleted reads mMapBuilderStatus to choose
        // between polling again and fetching the output. Any other value, including -1 from
        // unparseable text, fails the build.
        case 0: // 0 = unfinished
          StepCompleted();
          break;

        case 1: // 1 = finished
          StepCompleted();
          break;

        default:
          StepFailed("Can't generate a map. Please try again later");
          return;
      }
    }

    private void GetMapUrl_StartStep()
    {
      mBuildMapUrlStep = BuildMapUrlStep.GetMapUrl;

      // Build the get map URL
      var tUrl = BuildGetMapUrl();

      // Submit a get output text request.
      var tText = ResponseStringFromUrl(tUrl);

      // For Google Earth the output is KML. If the text is a URL, the file is downloaded;
      // otherwise the text itself is saved. In both cases MapUrl becomes the path of a file in the
      // temporary folder, named with a yyyyMMddHHmmss stamp. For other maps the text is used as
      // the map URL as is.
      if (mGoogleEarthConfiguration.IsForGoogleEarth && !string.IsNullOrWhiteSpace(tText))
      {
        //KML results
        var tNewFileName = Path.Combine(mApplicationData.TemporaryRootFolder, "googleearth-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".kml");

        if (tText.IsUrl())
        {
          using (var tWebClient = new WebClient())
          {
            tWebClient.DownloadFile(tText, tNewFileName);
          }
        }
        else
        {
          File.WriteAllText(tNewFileName, tText);
        }

        MapUrl = tNewFileName;
      }
      else
      {
        //MapUrl results
        MapUrl = tText;
      }

      // An empty result, for example from a failed read of the response, fails the build instead
      // of reporting success.
      if (!string.IsNullOrEmpty(MapUrl))
      {
        StepCompleted();
      }
      else
      {
        StepFailed("Can't generate a map. Please try again later");
        return;
      }
    }

    private void StepCompleted()
    {
      switch (mBuildMapUrlStep)
      {
        case BuildMapUrlStep.CheckDallatixWebReachability:
          GetJobRunId_StartStep();
          break;

        case BuildMapUrlStep.GetJobRunId:
          BuildMapUrl_StartStep();
          break;

        case BuildMapUrlStep.BuildMapUrl:
          {
            // Status 0 sleeps one second and runs the poll step again, which calls back here.
            // Polling therefore has no attempt limit and ends only when the server returns 1 or an
            // unexpected value. The GetMapUrl stage has no case, so completing it ends the chain.
            if (mMapBuilderStatus == 0)
            {
              // Sleep for 1 second as a courtesy
              // to Dallatix Web server.
              Thread.Sleep(1000);
              BuildMapUrl_StartStep();
            }
            else if (mMapBuilderStatus == 1)
            {
              GetMapUrl_StartStep();
            }
            break;
          }
      }
    }

    private void StepFailed(string pErrorMessage)
    {
      mIMapUrlBuilderUI.DisplayMapUrlBuilderMessage(pErrorMessage);
    }

    /// <summary>
    /// Reads the whole response body as text. A failure while reading the body returns an empty
    /// string, but errors from creating the request or from GetResponse are thrown to the caller.
    /// </summary>
    private string ResponseStringFromUrl(string pUrl)
    {
      string tResponseString = string.Empty;

      HttpWebRequest tHttpWebResponse = (HttpWebRequest)System.Net.WebRequest.Create(ServiceAddress.Resolve(pUrl));
      HttpWebResponse tHttpWebRequest = (HttpWebResponse)tHttpWebResponse.GetResponse();
      try
      {
        using (Stream tStream = tHttpWebRequest.GetResponseStream())
        using (StreamReader sr = new StreamReader(tStream))
        {
          tResponseString = sr.ReadToEnd();
        }
      }
      catch (Exception)
      {
        tResponseString = string.Empty;
      }

      return tResponseString;
    }

    private IMapUrlBuilderUI mIMapUrlBuilderUI;
    private ApplicationData mApplicationData;
    private string mDallatixWebUrl = "https://www.logbookweb.example/";
    private string mClientSupportHandlerPage = "DallatixClientSupportHandler.aspx";
    private BuildMapUrlStep mBuildMapUrlStep;
    private MapType mMapType;
    private int mMapId;
    private int mJobRunId;
    /// <summary>
    /// Last poll result: 0 unfinished, 1 finished, -1 unparseable.
    /// </summary>
    private int mMapBuilderStatus;
    private GoogleEarthConfiguration mGoogleEarthConfiguration;
  }
}
