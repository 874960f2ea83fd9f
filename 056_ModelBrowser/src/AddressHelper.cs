using System;

namespace ModelBrowser;

/// <summary>
/// The addresses of the home page. The base address comes from the setting MODEL_BROWSER_BASE_URL
/// (this machine's local server when it is not set); pages under it are the host's own, anything
/// else is opened in the system browser.
/// </summary>
internal static class AddressHelper
{
  private const string BaseUrlSetting = "MODEL_BROWSER_BASE_URL";
  private const string LocalBaseUrl = "http://localhost:8765/home/";

  public static string GetBaseUrl()
  {
    string baseUrl = Environment.GetEnvironmentVariable(BaseUrlSetting);
    if (string.IsNullOrEmpty(baseUrl))
      baseUrl = LocalBaseUrl;
    return baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
  }

  public static string GetHomePageUrl()
  {
    return GetBaseUrl() + "index.html?version=" + UIFrameworkServices.AutoNameService.getProductReleaseNumber();
  }
}
