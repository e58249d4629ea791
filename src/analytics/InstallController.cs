/*
 * Sends a one-time install report to the server. Unless a PlayerPrefs flag shows an earlier
 * success, it waits for an online check. It then gathers the OS, app version, stored install time,
 * a language code and device details. Next it fetches the advertising identifier asynchronously
 * and posts all the fields through the server facade. The flag is written only when the response
 * carries status 1, so any other outcome allows a retry on the next call.
 */
using Engine;
using Engine.Guid;
using Net;
using Server;
using System.Collections.Generic;
using UnityEngine;
using utils;

namespace analytics
{
  public class InstallController
  {
    /// <summary>
    /// The presence of this PlayerPrefs key alone, not its value, stops further sends.
    /// </summary>
    static string IS_DATA_SENT_SUCCESFULLY = "IS_DATA_SENT_SUCCESFULLY";
    private readonly ILog _log;
    private readonly IAdvertisingIdentifierProvider _advertisingIdentifierProvider;

    public InstallController(ILog log, IAdvertisingIdentifierProvider advertisingIdentifierProvider)
    {
      _log = log;
      _advertisingIdentifierProvider = advertisingIdentifierProvider;
    }

    public void tryToSendData(IServerFacade serverFacade)
    {
      if (PlayerPrefsModifyHelper.HasKey(IS_DATA_SENT_SUCCESFULLY))
      {
        _log.log("INSTALL AREADY SENT");
        return;
      }

      // Everything after this runs only when OnlineChecker invokes the callback.
      OnlineChecker.checkOnline(() =>
      {
        var os                 = SystemInfo.operatingSystem;
        var ver                = Application.version;
        // The install time defaults to 0 when AppConstants.INSTALL_TIME was never stored.
        var time               = PlayerPrefsModifyHelper.GetInt(AppConstants.INSTALL_TIME, 0);
        var lang               = getLanguage();
        var device             = SystemInfo.deviceModel;
        var deviceCategory     = DeviceInfo.IsTablet() ? "tablet" : "phone";

        // Only the identifier is added to the request; the tracking flag and error from the lookup
        // are not sent.
        _advertisingIdentifierProvider.getGuidAsync((advertisingId, trackingEnabled, error) =>
        {
          Dictionary<string, string> par2Svr = new Dictionary<string, string>();

          par2Svr.Add("idfa",           advertisingId);
          par2Svr.Add("os",             os);
          par2Svr.Add("appVersion",     ver);
          par2Svr.Add("timeOpenGame",   time.ToString());
          par2Svr.Add("lang",           lang);
          par2Svr.Add("device",         device);
          par2Svr.Add("deviceCategory", deviceCategory);

          serverFacade.sendInstall((response) =>
          {
            // The response is read as LitJson data, and hasOwnProperty decides between reading
            // status and logging an error.
            var jsonResponse = response as LitJson.JsonData;
            if (jsonResponse.hasOwnProperty("status"))
            {
              int status = (int)jsonResponse["status"];
              // Example: a response {"status":1} sets the flag, {"status":0} leaves it unset, and
              // a response without status logs an error.
              if (status == 1)
              {
                PlayerPrefsModifyHelper.SetInt(IS_DATA_SENT_SUCCESFULLY, 1);
              }
            }
            else
            {
              _log.logError("status not sound");
            }
          }, (err) =>
          {
            // Failures are only logged and leave the flag unset for a later attempt.
            _log.logError("INSTALL ERROR: " + err);
          }, par2Svr);
        });
      });
    }

    /// <summary>
    /// Maps Unity's system language to a short code. The Chinese variants get regional codes, an
    /// unknown language gets "Unknown", and any other value gets "Stub".
    /// </summary>
    private string getLanguage()
    {
      switch (Application.systemLanguage)
      {
        case SystemLanguage.Afrikaans:        return "af";
        case SystemLanguage.Arabic:           return "ar";
        case SystemLanguage.Basque:           return "eu";
        case SystemLanguage.Belarusian:       return "be";
        case SystemLanguage.Bulgarian:        return "bg";
        case SystemLanguage.Catalan:          return "ca";
        case SystemLanguage.Chinese:          return "zh";
        case SystemLanguage.Czech:            return "cs";
        case SystemLanguage.Danish:           return "da";
        case SystemLanguage.Dutch:            return "nl";
        case SystemLanguage.English:          return "en";
        case SystemLanguage.Estonian:         return "et";
        case SystemLanguage.Faroese:          return "fo";
        case SystemLanguage.Finnish:          return "fi";
        case SystemLanguage.French:           return "fr";
        case SystemLanguage.German:           return "de";
        case SystemLanguage.Greek:            return "el";
        case SystemLanguage.Hebrew:           return "he";
        case SystemLanguage.Hungarian:        return "hu";
        case SystemLanguage.Icelandic:        return "is";
        case SystemLanguage.Indonesian:       return "id";
        case SystemLanguage.Italian:          return "it";
        case SystemLanguage.Japanese:         return "ja";
        case SystemLanguage.Korean:           return "ko";
        case SystemLanguage.Latvian:          return "lv";
        case SystemLanguage.Lithuanian:       return "lt";
        case SystemLanguage.Norwegian:        return "no";
        case SystemLanguage.Polish:           return "pl";
        case SystemLanguage.Portuguese:       return "pt";
        case SystemLanguage.Romanian:         return "ro";
        case SystemLanguage.Russian:          return "ru";
        case SystemLanguage.SerboCroatian:    return "sr";
        case SystemLanguage.Slovak:           return "sk";
        case SystemLanguage.Slovenian:        return "sl";
        case SystemLanguage.Spanish:          return "es";
        case SystemLanguage.Swedish:          return "sv";
        case SystemLanguage.Thai:             return "th";
        case SystemLanguage.Turkish:          return "tr";
        case SystemLanguage.Ukrainian:        return "uk";
        case SystemLanguage.Vietnamese:       return "vi";
        case SystemLanguage.ChineseSimplified: return "zh-cn";
        case SystemLanguage.ChineseTraditional: return "zh-tr";
        case SystemLanguage.Unknown: return "Unknown";
        default: return "Stub";
      };
    }
  }
}
