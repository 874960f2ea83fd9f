using System.Collections.Generic;
using ModelBrowser.Journal;
using Newtonsoft.Json;

namespace ModelBrowser;

/// <summary>
/// Opens the model the home page chose: a model with a local path is handed to the host's
/// open-files service; the action is noted in the journal.
/// </summary>
internal static class OpenModelWorker
{
  public static void OpenModel(object source, string action, string item)
  {
    RevitFileInfoExtension info = JsonConvert.DeserializeObject<RevitFileInfoExtension>(item ?? string.Empty);
    UIFrameworkServices.JournalService.outputComment($"ModelBrowser: {action} {info?.Name ?? info?.Path}");
    if (!string.IsNullOrEmpty(info?.Path))
      UIFrameworkServices.DragDropService.openFiles(new List<string> { info.Path });
  }
}
