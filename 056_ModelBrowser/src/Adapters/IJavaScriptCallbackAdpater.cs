#nullable enable
namespace ModelBrowser.Adapters;

/// <summary>
/// This interface is to simplify the javascript callback interface
/// for both arguments as ICefSharp.CefSharp.JavascriptCallback and com object/IDispatch with arguments string[]
/// </summary>
internal interface IJavaScriptCallbackAdpater
{
  /// <summary>
  /// Return if the callback function is valid
  /// </summary>
  bool CanExecute { get; }
  /// <summary>
  /// This function is to acutall invoke the javascript callback
  /// </summary>
  /// <param name="args">string[] type of arguments</param>
  void ExecuteAsync(params object[] args);
}
