using System.Windows;
using AddInJournalClient;
using CEFRevitUtils.Journaling;
using Newtonsoft.Json;

namespace ModelBrowser.Journal;
//This class is used to publish the journaling data and serialized it to json
public class RevitFileInfoExtension : RevitFileInfo
{
  [JsonProperty("projectId")]
  public string ProjectId { get; set; }

  [JsonProperty("folderId")]
  public string FolderId { get; set; }
}

// This class is used for the custom routed event to pass the action and the item to the event handler
public class BrowserOpenModelRoutedEventArgs : RoutedEventArgs
{
  public BrowserOpenModelRoutedEventArgs(RoutedEvent routedEvent, string action, string item) : base(routedEvent)
  {
    Action = action;
    Item = item;
  }
  public string Action { get; set; }
  public string Item { get; set; }
}

// for revitHome browser 
public class RevitHomeBrowserType
{
}

/// <summary>
/// The fixed Name identifies this browser to the journal framework; the Tag value is passed through
/// as it stands.
/// </summary>
public class RevitHomeBrowser : AddInJournalEnabledBrowser<RevitHomeBrowserType>
{
  public RevitHomeBrowser()
  {
    Name = "RevitHomeBrowser";
    Tag = "skipMainWindowCheck";
  }
}

[JournalControl(typeof(RevitHomeBrowser))]
public class WPFJournalRevitHomeBrowser : WPFJournalControl
{
  public override void AddEventHandlers()
  {
    AddEventHandler(AddInJournalEnabledBrowser<RevitHomeBrowserType>.BrowserJournalEvent, nameof(OnAction));
  }

  /// <summary>
  /// Exceptions here are written into the journal as a comment so that recording never breaks the
  /// user's action.
  /// </summary>
  private void OnAction(object sender, RoutedEventArgs e)
  {
    try
    {
      // This ensures that we have handled the event and are logging the correct information
      if (e is BrowserOpenModelRoutedEventArgs openModelEvent)
      {
        //Action recorded, use *EXPLICITLY* defined Action here.
        Record("Action", "OpenModel", openModelEvent.Action, openModelEvent.Item);
      }
    }
    catch (System.Exception ex)
    {
      JournalWriter.WriteComment(ex.ToString());
    }
  }

  // the `Action` *must* be the string "Action"
  // the number of `args` must be 3
  // the first `arg` must be "OpenModel" or "OpenModelByName"
  public void Action(params string[] args)
  {
    //validate the arguments
    if (args == null) { return; }
    if (args.Length != 3) { return; }
    if (args[0] == "OpenModel" || args[0] == "OpenModelByName")
    {
      // args[1] and args[2] are the action and item recorded by OnAction, in that order.
      OpenModelWorker.OpenModel(WPFControl, args[1], args[2]);
    }
  }
}

public class SaveAsCloudModelBrowserType
{
}
