/*
 * Exports Revit assembly instances to CAM files, either as PXML or in one of the Unitechnik/UXML
 * formats. Export first narrows the input to assemblies, taken from the selection or, in the debug
 * old-UI mode, from the whole model, and keeps one assembly per name. It then sorts them into
 * those to save and several rejection lists, and passes the ones to save to a save routine chosen
 * by format and by the rebar option. Each save routine builds a file name from the assembly name,
 * raises the exporting and exported events, asks ExporterUtils how to treat an existing file, and
 * fills a document through DataFactory before writing it. Rejection lists filled during sorting
 * and saving are posted as failures at the end. All files go to the static _folderPath, so Export
 * must set it before any save runs.
 */
using System;
using System.IO;
using System.Collections.Generic;

using MivoVel;
using Autodesk.Revit.DB;
using System.Windows.Forms;
using System.Linq;

using RalraNia;
using CNCExport;
using CNCExport.Factory;
using CNCExport.Utils.AssemblyUtils;
using Jalranix.ZALRERIO.MachineData.Events;

using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;

namespace Jalranix.ZALRERIO.MachineData
{
  /// <summary>
  /// Apart from the localised strings read once when the type is first used, _folderPath is the
  /// only state, and it lasts across calls because it is static.
  /// </summary>
  static class CamGenExporter
  {
    private static readonly string _lclTransactionGrp = Localisation.Localise( "transactionNameGeneralCamExport" );
    /// <summary>
    /// Texts of the warning dialog that Export shows when run in a family document.
    /// </summary>
    private static readonly string _projectEditorWarningInstruction = Localisation.Localise( "projectEditorWarningInstruction" );
    private static readonly string _projectEditorWarningContent = Localisation.Localise( "projectEditorWarningContent" );
    private static readonly string _warning = Localisation.Localise( "Warning" );
    /// <summary>
    /// Output folder for every written file. It starts as the process working directory and is
    /// replaced only when options.TargetDirectory exists, so a missing target keeps whatever folder
    /// the last call used.
    /// </summary>
    private static string _folderPath = Environment.CurrentDirectory;

    /// <summary>
    /// Returns Succeeded when there is nothing to do or the export runs through, and Cancelled for
    /// a family document. It also returns the save result when a save fails or, in the rebar path,
    /// when the user cancels at the overwrite prompt. bCancelCommand is only ever set to false
    /// here.
    /// </summary>
    internal static CmdResult Export(ref string message, IEnumerable<AssemblyInstance> assemblies, ICamExportIntOptions options, out bool bCancelCommand )
    {
      bCancelCommand = false;
      // Outside the debug old-UI mode an empty input ends the command at once. In that mode the
      // whole model is collected below, so the input list plays no part.
      if(!DbgModesContainer.Instance().CAMExportGeneralUseOldUI)
      {
        if (assemblies.none())
        {
          return CmdResult.Succeeded;
        }
      }

      //Set folder path if it is selected previously
      if(options.TargetDirectory.Exists)
      {
        // Remembered in the static field, so later calls without a valid target write to this
        // folder again.
        _folderPath = options.TargetDirectory.FullName;
      }

      // A family document is refused before any selection work, with a dialog that offers only OK
      // and cannot be cancelled.
      Document revitDocument = ItGlobals.ActiveDocument;
      //Show warning if the user is currently in Project Editor
      if(revitDocument.IsFamilyDocument)
      {
        // this is a project editor - warn
        ModalDialog md = new ModalDialog( _warning )
        {
          AllowCancellation = false,
          CommonButtons = ModalDialogButtons.Ok,
          MainInstruction = _projectEditorWarningInstruction,
          MainContent = _projectEditorWarningContent,
        };
        md.Show();
        return CmdResult.Cancelled;
      }

      // FilterElementSelection collects AssemblyInstance elements from exactly these ids, and
      // CheckAssemblyInstance later checks the same ids for non-assemblies.
      List<ElementId> selectedIds = assemblies.ToElementIds()?.ToList();
      // Any result other than Succeeded is turned into Cancelled, so no save routine runs.
      CmdResult result = FilterElementSelection(revitDocument, selectedIds, out var bProcessSelectedElementsOnly, out var filteredSelectedAssemblies );
      if(result != CmdResult.Succeeded)
      {
        return CmdResult.Cancelled;
      }

      // No selection - exit silently
      if (selectedIds.none() && bProcessSelectedElementsOnly)
      {
        return CmdResult.Succeeded;
      }

      // Get the assemblies that are to be processed
      IEnumerable<AssemblyInstance> assemblyToProcess = new List<AssemblyInstance>();

      // Keep track of the rejected assemblies
      List<AssemblyInstance> notRecognisedElements = new List<AssemblyInstance>();
      // Selected elements that CheckAssemblyInstance returns. They are posted at the end as the
      // non-assembly warning.
      List<Element> excludedAssemblies = new List<Element>();
      if(bProcessSelectedElementsOnly)
      {
        if ( filteredSelectedAssemblies.Count() > 0 )
        {
          // Assemblies with the same name would give the same file name, so only the first
          // instance of each name is kept. For example, three instances named W1 and one named W2
          // leave two assemblies to export.
          assemblyToProcess = filteredSelectedAssemblies.GroupBy( x => x.Name ).Select( x => x.First() );
          // pass element ids of the rejected assemblies further
          excludedAssemblies = CNCExport.Utils.AssemblyUtils.AssemblyExtensions.CheckAssemblyInstance( revitDocument, selectedIds );
        }
      }
      else
      {
        // Debug old-UI mode: every AssemblyInstance in the model, again reduced to one per name.
        assemblyToProcess = new FilteredElementCollector( revitDocument ).OfClass( typeof( AssemblyInstance ) ).Cast<AssemblyInstance>().GroupBy( x => x.Name ).Select( x => x.First() );
      }

      // Each list below collects assemblies, or for the rebar path the first bar of an assembly,
      // that are reported through one failure code after the export.
      List<AssemblyInstance> rejectedAssemblies = new List<AssemblyInstance>();
      List<AssemblyInstance> acceptedRebars = new List<AssemblyInstance>();
      // Holds the assemblies that actually go to a save routine, whether they are
      // all-reinforcement assemblies or slabs that passed the checks.
      List<AssemblyInstance> isRebarData = new List<AssemblyInstance>();
      List<AssemblyInstance> UXML52NegativeList = new List<AssemblyInstance>();
      List<AssemblyInstance> UXMLUnsupportedElement = new List<AssemblyInstance>();
      List<AssemblyInstance> UXMLNoLayer = new List<AssemblyInstance>();
      List<AssemblyInstance> UXMLTooManyDigits = new List<AssemblyInstance>();
      List<AssemblyInstance> UXMLNoProdNo = new List<AssemblyInstance>();
      List<Element> UXML52NegativeListRebar = new List<Element>();
      List<Element> UXMLTooManyDigitsRebar = new List<Element>();

      if ( assemblyToProcess.Count() > 0 )
      {
        // With the rebar option every assembly goes forward without the slab checks. Its bars are
        // pulled out later by GetBarsFromAssembly, and assemblies without bars write nothing.
        if ( options.ExportRebarWithGenCam )
        {
          isRebarData.AddRange ( assemblyToProcess );
        }
        else
        {
          // For each accepted assembly run a check if it's rebar or slab
          foreach(var a in assemblyToProcess)
          {
            // Assemblies whose members are all reinforcement skip the slab checks entirely.
            if ( isRebarAssembly( a ) )
            {
              isRebarData.Add( a );
              continue;
            }

            // A z-prismatic slab goes to checkAssemblyValid, which may add it to the rejection
            // lists it is given; it is saved only when that call returns true. A slab that is not
            // z-prismatic goes to acceptedRebars, which is posted as the non-z-prismatic warning.
            if ( CheckSlab.isSlabZPrismatic( a ) )
            {
              // the slab is z-prismatic, run the rest of the checks on it
              if ( CheckSlab.checkAssemblyValid( notRecognisedElements, rejectedAssemblies, UXMLNoLayer, UXMLUnsupportedElement, UXMLNoProdNo, a ) )
              {
                isRebarData.Add( a );
              }
            }
            else
            {
              // the produced slab is not z-prismatic
              acceptedRebars.Add( a );
            }
          }
        }
      }

      // Collects the assemblies written successfully, merged by name when a batch save returns its
      // own list.
      List<AssemblyInstance> exportedAssembly = new List<AssemblyInstance>();

      // The file format selects the save routine. In both branches the rebar option saves one
      // assembly per call, while otherwise a single batch call saves all of isRebarData.
      switch ( options.FileFormat )
      {
        case CamFileFormat.PXML13:
          if ( options.ExportRebarWithGenCam )
          {
            foreach ( AssemblyInstance assembly in isRebarData )
            {
              // Progress advances once for each assembly tried, even when it turns out to have no
              // bars.
              CommandProgressScope.NotifyProgress(true, assembly.Name);
              IEnumerable<Element> rebarList = GetBarsFromAssembly( assembly );
              // An assembly without reinforcement members writes no file and is not counted as
              // exported.
              if ( rebarList.any() )
              {
                CmdResult saveResult = SavePXMLRebar( rebarList, options, assembly, out bool userCanceled );
                // Failed, or a cancel at the overwrite prompt, ends the whole export. A plain
                // Cancelled, from a skipped file or an event veto, only drops this assembly.
                if ( saveResult == CmdResult.Failed || userCanceled )
                {
                  return saveResult;
                }
                if ( saveResult == CmdResult.Cancelled )
                {
                  continue;
                }
                exportedAssembly.Add( assembly );
              }
            }
          }
          else
          {
            // Only Failed stops Export here. A Cancelled batch result still goes on to the failure
            // reporting below.
            CmdResult saveResult = SavePXML( isRebarData, out var listExportedAssembly, options );
            if ( saveResult == CmdResult.Failed )
            {
              return saveResult;
            }
            // JoinLists keeps entries already in exportedAssembly and appends those whose names it
            // lacks.
            exportedAssembly = JoinLists( exportedAssembly, listExportedAssembly );
          }
          break;
        case CamFileFormat.Unitechnik52:
        case CamFileFormat.Unitechnik60:
        case CamFileFormat.UXML701:
          if ( options.ExportRebarWithGenCam )
          {
            foreach ( AssemblyInstance assembly in isRebarData )
            {
              CommandProgressScope.NotifyProgress(true, assembly.Name );
              IEnumerable<Element> rebarList = GetBarsFromAssembly( assembly );
              if ( rebarList.any() )
              {
                // Both rebar lists receive the first bar of an assembly whose save reported a
                // format rejection or too many digits.
                CmdResult saveResult = SaveUnitechnikRebar( rebarList, UXML52NegativeListRebar, UXMLTooManyDigitsRebar, options, assembly, out bool userCanceled );
                if ( saveResult == CmdResult.Failed || userCanceled )
                {
                  return saveResult;
                }
                if ( saveResult == CmdResult.Cancelled )
                {
                  continue;
                }
                exportedAssembly.Add( assembly );
              }
            }
          }
          else
          {
            // The batch save appends to the two assembly lists, which are posted as failures
            // below.
            CmdResult saveResult = SaveUnitechnik( isRebarData, out var listExportedAssembly, UXML52NegativeList, UXMLTooManyDigits, options );
            if ( saveResult == CmdResult.Failed )
            {
              return saveResult;
            }
            exportedAssembly = JoinLists( exportedAssembly, listExportedAssembly );
          }
          break;
        default:
          // An unknown format only raises a debug assertion. Nothing is written, and the failure
          // reporting below still runs.
          ItDebug.assert( false, @"unknown unitechnik format" );
          break;
      }

      // In the debug old-UI mode no failures are posted and the progress bar is not topped up.
      if(DbgModesContainer.Instance().CAMExportGeneralUseOldUI)
      {
        return CmdResult.Succeeded;
      }

      // Each non-empty list is posted as a single failure that carries all of its element ids.
      if ( excludedAssemblies.Count() > 0 )
      {
        ItFailures.postFailure(ItFailures.GenCamNonAssemblyWarning, excludedAssemblies.ToElementIds());
      }

      if ( UXMLUnsupportedElement.Count() > 0 )
      {
        ItFailures.postFailure(ItFailures.GenCamInvalidEdgeWarning, UXMLUnsupportedElement.ToElementIds() );
      }

      if ( UXMLNoLayer.Count() > 0 )
      {
        ItFailures.postFailure(ItFailures.GenCamNoLayerWarning, UXMLNoLayer.ToElementIds());
      }

      if ( notRecognisedElements.Count() > 0 )
      {
        ItFailures.postFailure(ItFailures.GenCamUnsupportedElement, notRecognisedElements.ToElementIds() );
      }

      if ( rejectedAssemblies.Count() > 0 )
      {
        ItFailures.postFailure(ItFailures.GenCamNonWallOrSlab, rejectedAssemblies.ToElementIds());
      }

      if ( acceptedRebars.Count() > 0 )
      {
        ItFailures.postFailure(ItFailures.GenCamNonZPrismatic, acceptedRebars.ToElementIds());
      }

      if ( UXML52NegativeList.Count() > 0 )
      {
        ItFailures.postFailure(ItFailures.GenCamUxml52NegAssembly, UXML52NegativeList.ToElementIds());
      }

      if ( UXML52NegativeListRebar.Count() > 0 )
      {
        ItFailures.postFailure(ItFailures.GenCamUxml52NegRebar, UXML52NegativeListRebar.ToElementIds() );
      }

      if ( UXMLTooManyDigits.Count() > 0 )
      {
        ItFailures.postFailure(ItFailures.GenCamUxml52TooManyDigits, UXMLTooManyDigits.ToElementIds() );
      }

      if ( UXMLTooManyDigitsRebar.Count() > 0 )
      {
        ItFailures.postFailure(ItFailures.GenCamUxml52TooManyDigitsRebar, UXMLTooManyDigitsRebar.ToElementIds() );
      }

      if ( UXMLNoProdNo.Count() > 0 )
      {
        ItFailures.postFailure(ItFailures.GenCamNoProdNo, UXMLNoProdNo.ToElementIds());
      }

      // Advances progress by the input assemblies that were never saved. For example, 10 inputs
      // with 7 in isRebarData add 3 steps, but only when at least 3 steps remain below the
      // maximum. The count uses the original input, before the per-name reduction.
      if ( assemblies.Count() > isRebarData.Count &&
          CommandProgressScope.GetMaximum() - CommandProgressScope.GetCurrentValue() >= assemblies.Count() - isRebarData.Count)
      {
        CommandProgressScope.NotifyProgress( true, string.Empty, assemblies.Count() - isRebarData.Count );
      }
      return CmdResult.Succeeded;
    }

    /// <summary>
    /// Returns a new list holding l1 followed by each item of l2 whose Name is not found in l1.
    /// Only l1 is searched, so repeats within l2 all pass: l1 {A} and l2 {A, B, B} give {A, B, B}.
    /// </summary>
    private static List<AssemblyInstance> JoinLists( List<AssemblyInstance> l1, List<AssemblyInstance> l2 )
    {
      List<AssemblyInstance> resultList = l1.ToList();
      foreach ( var el2 in l2 )
      {
        bool isExist = false;
        foreach ( var el1 in l1 )
        {
          if ( el1.Name == el2.Name )
          {
            isExist = true;
            break;
          }
        }
        if ( !isExist )
        {
          resultList.Add( el2 );
        }
      }

      return resultList;
    }

    /// <summary>
    /// Same merge as the overload above, but items are matched by element Id instead of Name.
    /// </summary>
    private static List<Element> JoinLists( List<Element> l1, List<Element> l2 )
    {
      List<Element> resultList = l1.ToList();
      foreach ( var el2 in l2 )
      {
        bool isExist = false;
        foreach ( var el1 in l1 )
        {
          if ( el1.Id.Equals( el2.Id ) )
          {
            isExist = true;
            break;
          }
        }
        if ( !isExist )
        {
          resultList.Add( el2 );
        }
      }

      return resultList;
    }

    /// <summary>
    /// Writes one .pxml file per assembly, in order. A reserved name, an event veto, or a Skip when
    /// each element has its own file moves on to the next assembly. A Cancel at the prompt, or a
    /// Skip with MultipleElementsInOneFile, returns Cancelled. A failed data feed or a save
    /// Exception returns Failed, and later assemblies are not written.
    /// </summary>
    private static CmdResult SavePXML(IEnumerable<AssemblyInstance> assemblyToProcess, out List<AssemblyInstance> exportedAssembly, ICamExportIntOptions options )
    {
      exportedAssembly = new List<AssemblyInstance>();
      if(assemblyToProcess.none())
      {
        return CmdResult.Succeeded;
      }

      // Every event in the loop is raised against the first assembly's document.
      Document document = assemblyToProcess.First().Document;

      try
      {
        string ext = ".pxml";
        foreach ( AssemblyInstance assembly in assemblyToProcess)
        {
          CommandProgressScope.NotifyProgress(true, assembly.Name);
          ProductType productType = assembly.productType();
          // GetFileName returns null for a reserved name and has already posted the warning.
          string fileName = GetFileName( assembly );
          if(fileName.isNull())
          {
            // The exported event still fires with a Failed status, carrying the assembly name
            // where a path would go.
            CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, assembly.Name, CamIntExportStatus.Failed );
            continue;
          }
          FileInfo fileExp = new FileInfo(Path.Combine( _folderPath, fileName + ext ) );
          // Listeners may veto this file through cancel. A vetoed file is reported as
          // EventCanceled and is not written.
          CamIntEvents.OnExportingAssembly( document, assembly.Id, options, productType, fileExp.FullName, out bool cancel );
          if ( cancel )
          {
            CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.EventCanceled );
            continue;
          }

          PXML_Document doc = new PXML_Document();

          DataFactory dFact = null;

          // All-reinforcement assemblies are fed from their member elements with the host wall's
          // transform. Other assemblies are fed from the assembly itself with no transform.
          bool bRebarAssembly = isRebarAssembly( assembly );
          if ( !bRebarAssembly )
          {
            dFact = new DataFactory( assembly, null );
          }
          else
          {
            List<Element> lel = new List<Element>();
            foreach ( ElementId id in assembly.GetMemberIds() )
            {
              lel.Add( document.GetElement( id ) );
            }
            Transform cTrf = GetHostTrf( assembly );
            dFact = new DataFactory( lel, cTrf );
          }

          // The feed must succeed before the file status is asked, so a failed feed returns Failed
          // without any prompt and without an exported event.
          bool bSuccess = bRebarAssembly ? dFact.FeedInPXMLRebarData() : dFact.FeedInData();
          if ( bSuccess )
          {
            doc.DocInfo = dFact.documentInfo;
            doc.Order = dFact.Order;

            // After the Cancel and Skip checks below, the save's second argument is true for every
            // remaining status other than Normal.
            ExporterUtils.FileOverwriteStatus overwriteStatus = ExporterUtils.GetFileStatus(fileExp, options );

            if ( overwriteStatus == ExporterUtils.FileOverwriteStatus.Cancel )
            {
              CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.UserCanceled );
              return CmdResult.Cancelled;
            }

            if ( overwriteStatus == ExporterUtils.FileOverwriteStatus.Skip )
            {
              CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.Skipped );
              if( options.MultipleElementsInOneFile )
              {
                return CmdResult.Cancelled;
              }
              continue;
            }
            else
            {
              PXMLOutcome outcome = doc.SavePXMLSettings( fileExp, overwriteStatus != ExporterUtils.FileOverwriteStatus.Normal );

              // Listeners see Failed for every outcome except Success, but only Exception stops
              // the loop. Other failed outcomes just keep the assembly out of exportedAssembly.
              CamIntExportStatus status = outcome == PXMLOutcome.Success ? CamIntExportStatus.Completed : CamIntExportStatus.Failed;
              CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, fileExp.FullName, status );
              if ( outcome == PXMLOutcome.Success )
              {
                exportedAssembly.Add(assembly);
                continue;
              }
              else if ( outcome == PXMLOutcome.Exception )
              {
                return CmdResult.Failed;
              }
            }
          }
          else
          {
            return CmdResult.Failed;
          }
        }
        return CmdResult.Succeeded;
      }
      catch ( System.Exception ex )
      {
        // Any exception is shown in a message box with its full text, and the batch ends with
        // Failed.
        MessageBox.Show( ex.ToString() );
        return CmdResult.Failed;
      }
    }

    /// <summary>
    /// Writes the given bars of one assembly to a single .pxml file. Unlike the batch save, a Skip
    /// or an event cancellation returns Cancelled, and a reserved file name returns Failed. The
    /// caller stops on Failed or when the user cancels (userCanceled); a Skip or an event
    /// cancellation only leaves this assembly out.
    /// </summary>
    private static CmdResult SavePXMLRebar(
      IEnumerable<Element> rebarForProcess, ICamExportIntOptions options, AssemblyInstance assembly, out bool userCanceled )
    {
      userCanceled = false;
      if ( rebarForProcess.none() )
      {
        return CmdResult.Succeeded;
      }

      string ext = ".pxml";
      ProductType productType = assembly.productType();
      string fileName = GetFileName( assembly );
      if ( fileName.isNull() )
      {
        CamIntEvents.OnExportedAssembly( assembly.Document, assembly.Id, options, productType, assembly.Name, CamIntExportStatus.Failed );
        // Returning Failed here makes Export stop the whole rebar loop, not just this assembly.
        return CmdResult.Failed;
      }
      FileInfo fileExp = new FileInfo(Path.Combine( _folderPath, fileName + ext ) );
      CamIntEvents.OnExportingAssembly( assembly.Document, assembly.Id, options, productType, fileExp.FullName, out bool cancel );
      if ( cancel )
      {
        CamIntEvents.OnExportedAssembly( assembly.Document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.EventCanceled );
        return CmdResult.Cancelled;
      }
      try
      {
        PXML_Document doc = new PXML_Document();
        // Bar coordinates are taken relative to the wall that GetHostTrf finds, or to the assembly
        // transform if none is found.
        Transform cTrf = GetHostTrf( assembly );
        DataFactory dFact = new DataFactory( rebarForProcess.ToList(), cTrf );

        bool bSuccess = dFact.FeedInPXMLRebarData();

        if ( bSuccess )
        {
          doc.DocInfo = dFact.documentInfo;
          doc.Order = dFact.Order;

          ExporterUtils.FileOverwriteStatus overwriteStatus = ExporterUtils.GetFileStatus( fileExp, options );
          if ( overwriteStatus == ExporterUtils.FileOverwriteStatus.Cancel )
          {
            CamIntEvents.OnExportedAssembly( assembly.Document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.UserCanceled );
            userCanceled = true;
            return CmdResult.Cancelled;
          }

          if ( overwriteStatus == ExporterUtils.FileOverwriteStatus.Skip )
          {
            CamIntEvents.OnExportedAssembly( assembly.Document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.Skipped );
            return CmdResult.Cancelled;
          }
          else
          {
            PXMLOutcome outcome = doc.SavePXMLSettings( fileExp, overwriteStatus != ExporterUtils.FileOverwriteStatus.Normal );

            CamIntExportStatus status = outcome == PXMLOutcome.Success ? CamIntExportStatus.Completed : CamIntExportStatus.Failed;
            CamIntEvents.OnExportedAssembly( assembly.Document, assembly.Id, options, productType, fileExp.FullName, status );

            // Outcomes other than Success and Exception still return Succeeded, so Export counts
            // this assembly as exported.
            if ( outcome == PXMLOutcome.Exception )
            {
              return CmdResult.Failed;
            }
          }
        }
        else
        {
          return CmdResult.Failed;
        }
        return CmdResult.Succeeded;
      }
      catch ( System.Exception ex )
      {
        MessageBox.Show( ex.ToString() );
        return CmdResult.Failed;
      }
    }

    /// <summary>
    /// Single-assembly rebar counterpart of SaveUnitechnik. Results follow SavePXMLRebar: Cancelled
    /// with userCanceled for a Cancel at the prompt, Cancelled alone for a Skip or an event veto,
    /// and Failed for a reserved name or a failed feed. After a successful feed it returns
    /// Succeeded whatever the save outcome, and rejections are recorded by adding the first bar to
    /// the matching list.
    /// </summary>
    private static CmdResult SaveUnitechnikRebar(
      IEnumerable<Element> rebarForProcess,
      List<Element> UXML52NegativeList,
      List<Element> UXMLTooManyDigitsRebar, ICamExportIntOptions options,
      AssemblyInstance assembly, out bool userCanceled )
    {
      userCanceled = false;
      if ( rebarForProcess.none() )
      {
        return CmdResult.Succeeded;
      }

      Document document = rebarForProcess.First().Document;

      string docExportProductVersion = string.Empty;
      string ext = string.Empty;

      // Sets the version string passed to the feed. Only UXML701 gets the .uxml extension; the
      // other two formats write the cleaned assembly name with no extension.
      switch ( options.FileFormat )
      {
        case CamFileFormat.Unitechnik52:
          docExportProductVersion = "502";
          break;
        case CamFileFormat.Unitechnik60:
          docExportProductVersion = "600";
          break;
        case CamFileFormat.UXML701:
          docExportProductVersion = "700";
          ext = ".uxml";
          break;
        default:
          ItDebug.assert( false, @"unknown unitechnik format" );
          break;

      }

      ProductType productType = assembly.productType();
      string fileName = GetFileName( assembly );
      if ( fileName.isNull() )
      {
        CamIntEvents.OnExportedAssembly( assembly.Document, assembly.Id, options, productType, assembly.Name, CamIntExportStatus.Failed );
        return CmdResult.Failed;
      }
      FileInfo fileExp = new FileInfo(Path.Combine( _folderPath, fileName + ext ) );
      CamIntEvents.OnExportingAssembly( document, assembly.Id, options, productType, fileExp.FullName, out bool cancel );
      if ( cancel )
      {
        CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.EventCanceled );
        return CmdResult.Cancelled;
      }

      Transform cTrf = GetHostTrf( assembly );
      DataFactory dFact = new DataFactory( rebarForProcess.ToList(), cTrf );

      ROOT doc = new ROOT();

      // The feed takes the version string chosen above, so the format switch must run before this
      // call.
      bool bSuccess = dFact.FeedInUXMLRebarData( docExportProductVersion );
      if ( bSuccess )
      {
        doc.DOCUMENT = dFact.DOCUMENT;
        doc.ORDER = dFact.ORDER;

        ExporterUtils.FileOverwriteStatus overwriteStatus = ExporterUtils.GetFileStatus( fileExp, options );

        if ( overwriteStatus == ExporterUtils.FileOverwriteStatus.Cancel )
        {
          CamIntEvents.OnExportedAssembly( assembly.Document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.UserCanceled );
          userCanceled = true;
          return CmdResult.Cancelled;
        }

        if ( overwriteStatus == ExporterUtils.FileOverwriteStatus.Skip )
        {
          CamIntEvents.OnExportedAssembly( assembly.Document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.Skipped );
          return CmdResult.Cancelled;
        }

        // Value kept when the format switch below matches no case.
        ROOT.saveOutcome outcome = ROOT.saveOutcome.Success;

        switch ( options.FileFormat )
        {
          case CamFileFormat.Unitechnik52:
            outcome = doc.SaveUXML52cSettings( fileExp, overwriteStatus != ExporterUtils.FileOverwriteStatus.Normal );
            break;
          case CamFileFormat.Unitechnik60:
            outcome = doc.SaveUXML600Settings( fileExp, overwriteStatus != ExporterUtils.FileOverwriteStatus.Normal );
            break;
          case CamFileFormat.UXML701:
            outcome = doc.SaveUXML700Settings( fileExp, overwriteStatus != ExporterUtils.FileOverwriteStatus.Normal );
            break;
          default:
            ItDebug.assert( false, @"unknown unitechnik format" );
            break;

        }

        CamIntExportStatus status = outcome == ROOT.saveOutcome.Success ? CamIntExportStatus.Completed : CamIntExportStatus.Failed;
        CamIntEvents.OnExportedAssembly( assembly.Document, assembly.Id, options, productType, fileExp.FullName, status );

        // Recorded here and posted by Export after the loop. The assembly is still added to
        // Export's exported list because the method returns Succeeded.
        if ( outcome == ROOT.saveOutcome.UXML52rejected )
        {
          UXML52NegativeList.Add( rebarForProcess.First() );
        }
        else if ( outcome == ROOT.saveOutcome.UXMLTooManyDigits )
        {
          UXMLTooManyDigitsRebar.Add( rebarForProcess.First() );
        }

      }
      else
      {
        return CmdResult.Failed;
      }
      return CmdResult.Succeeded;
    }

    /// <summary>
    /// Batch save for the Unitechnik formats, with the same flow as SavePXML. A rejected outcome
    /// (5.2 only) or a too-many-digits outcome (5.2 and 6.0) adds the assembly to the matching list
    /// and skips it, and Exception returns Failed. Any other outcome adds the assembly to
    /// exportedAssembly; the 7.01 format checks only for Exception.
    /// </summary>
    private static CmdResult SaveUnitechnik(IEnumerable<AssemblyInstance> assemblyToProcess, out List<AssemblyInstance> exportedAssembly,
      List<AssemblyInstance> UXML52NegativeList, List<AssemblyInstance> UXMLTooManyDigits, ICamExportIntOptions options )
    {
      exportedAssembly = new List<AssemblyInstance>();
      if(assemblyToProcess.none())
      {
        return CmdResult.Succeeded;
      }

      Document document = assemblyToProcess.First().Document;
      string docExportProductVersion = string.Empty;
      string ext = string.Empty;

      switch ( options.FileFormat )
      {
        case CamFileFormat.Unitechnik52:
          docExportProductVersion = "502";
          break;
        case CamFileFormat.Unitechnik60:
          docExportProductVersion = "600";
          break;
        case CamFileFormat.UXML701:
          docExportProductVersion = "700";
          ext = ".uxml";
          break;
        default:
          ItDebug.assert( false, @"unknown unitechnik format" );
          break;

      }

      foreach ( AssemblyInstance assembly in assemblyToProcess)
      {
        CommandProgressScope.NotifyProgress(true, assembly.Name);
        ProductType productType = assembly.productType();
        string fileName = GetFileName( assembly );
        if ( fileName.isNull() )
        {
          CamIntEvents.OnExportedAssembly( assembly.Document, assembly.Id, options, productType, assembly.Name, CamIntExportStatus.Failed );
          continue;
        }
        FileInfo fileExp = new FileInfo(Path.Combine( _folderPath, fileName + ext ) );
        CamIntEvents.OnExportingAssembly( document, assembly.Id, options, productType, fileExp.FullName, out bool cancel );
        if ( cancel )
        {
          CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.EventCanceled );
          continue;
        }

        DataFactory dFact = null;
        ROOT doc = new ROOT();

        bool bRebarAssembly = isRebarAssembly( assembly );
        if ( !bRebarAssembly )
        {
          dFact = new DataFactory( assembly, null );
        }
        else
        {
          List<Element> lel = new List<Element>();
          foreach ( ElementId id in assembly.GetMemberIds() )
          {
            lel.Add( document.GetElement( id ) );
          }
          Transform cTrf = GetHostTrf( assembly );
          dFact = new DataFactory( lel, cTrf );
        }

        // The version string from the format switch above goes into both feeds.
        bool bSuccess = bRebarAssembly ? dFact.FeedInUXMLRebarData( docExportProductVersion ) : dFact.FeedInUXMLData( docExportProductVersion );

        if ( bSuccess )
        {
          doc.DOCUMENT = dFact.DOCUMENT;
          doc.ORDER = dFact.ORDER;

          ExporterUtils.FileOverwriteStatus overwriteStatus = ExporterUtils.GetFileStatus(fileExp, options );

          if ( overwriteStatus == ExporterUtils.FileOverwriteStatus.Cancel )
          {
            CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.UserCanceled );
            return CmdResult.Cancelled;
          }

          if ( overwriteStatus == ExporterUtils.FileOverwriteStatus.Skip )
          {
            CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, fileExp.FullName, CamIntExportStatus.Skipped );
            if(options.MultipleElementsInOneFile)
            {
              return CmdResult.Cancelled;
            }
            continue;
          }
          else
          {
            switch ( options.FileFormat )
            {
              case CamFileFormat.Unitechnik52:
                ROOT.saveOutcome result =
                  doc.SaveUXML52cSettings( fileExp, overwriteStatus != ExporterUtils.FileOverwriteStatus.Normal );

                CamIntExportStatus status = result == ROOT.saveOutcome.Success ? CamIntExportStatus.Completed : CamIntExportStatus.Failed;
                CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, fileExp.FullName, status );

                // This continue leaves both the switch and the loop iteration, so a rejected
                // assembly is never added to exportedAssembly.
                if ( result == ROOT.saveOutcome.UXML52rejected )
                {
                  UXML52NegativeList.Add( assembly );
                  continue;
                }
                else if ( result == ROOT.saveOutcome.UXMLTooManyDigits )
                {
                  UXMLTooManyDigits.Add( assembly );
                  continue;
                }
                else if ( result == ROOT.saveOutcome.Exception )
                {
                  return CmdResult.Failed;
                }
                break;
              case CamFileFormat.Unitechnik60:
                ROOT.saveOutcome result1 =
                  doc.SaveUXML600Settings( fileExp, overwriteStatus != ExporterUtils.FileOverwriteStatus.Normal );

                CamIntExportStatus status1 = result1 == ROOT.saveOutcome.Success ? CamIntExportStatus.Completed : CamIntExportStatus.Failed;
                CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, fileExp.FullName, status1 );

                if ( result1 == ROOT.saveOutcome.UXMLTooManyDigits )
                {
                  UXMLTooManyDigits.Add( assembly );
                  continue;
                }
                else if ( result1 == ROOT.saveOutcome.Exception )
                {
                  return CmdResult.Failed;
                }
                break;
              case CamFileFormat.UXML701:
                ROOT.saveOutcome result2 =
                  doc.SaveUXML700Settings( fileExp, overwriteStatus != ExporterUtils.FileOverwriteStatus.Normal );

                CamIntExportStatus status2 = result2 == ROOT.saveOutcome.Success ? CamIntExportStatus.Completed : CamIntExportStatus.Failed;
                CamIntEvents.OnExportedAssembly( document, assembly.Id, options, productType, fileExp.FullName, status2 );

                if ( result2 == ROOT.saveOutcome.Exception )
                {
                  return CmdResult.Failed;
                }
                break;
              default:
                ItDebug.assert( false, @"unknown unitechnik format" );
                break;
            }
            // Reached through break for Success, for any outcome not handled above, and for an
            // unknown format.
            exportedAssembly.Add( assembly );
          }
        }
        else
        {
          return CmdResult.Failed;
        }
      }
      return CmdResult.Succeeded;
    }

    /// <summary>
    /// True only when every member's category is one of the six reinforcement categories. An
    /// assembly with no members also gives true. A wall with its bars gives false as soon as the
    /// wall is met.
    /// </summary>
    private static bool isRebarAssembly( AssemblyInstance assembly )
    {
      ICollection<BuiltInCategory> listBIC = new List<BuiltInCategory>()
      {
        BuiltInCategory.OST_Rebar,
        BuiltInCategory.OST_PathRein,
        BuiltInCategory.OST_Coupler,
        BuiltInCategory.OST_FabricReinforcement,
        BuiltInCategory.OST_FabricReinforcementWire,
        BuiltInCategory.OST_AreaRein
      };

      bool bAllRebar = true;
      Document document = assembly.Document;

      foreach ( ElementId elId in assembly.GetMemberIds() )
      {
        Element el = document.GetElement( elId );
        if ( !listBIC.Contains( el.Category.BuiltInCategory ) )
        {
          bAllRebar = false;
          break;
        }
      }

      return bAllRebar;
    }

    /// <summary>
    /// Always returns Succeeded. In the debug old-UI mode it asks for the whole model and leaves
    /// selectedAssemblies null. Otherwise it restricts a collector to selectedIds and keeps the
    /// AssemblyInstance elements, evaluated lazily by the caller.
    /// </summary>
    private static CmdResult FilterElementSelection( Document revitDoc, List<ElementId> selectedIds, out bool bProcessSelectedElementsOnly, out IEnumerable<AssemblyInstance> selectedAssemblies )
    {
      bProcessSelectedElementsOnly = true;
      selectedAssemblies = null;

      // Dev mode - always process the complete model
      if ( DbgModesContainer.Instance().CAMExportGeneralUseOldUI )
      {
        bProcessSelectedElementsOnly = false;
        return CmdResult.Succeeded;
      }

      // Process selection
      selectedAssemblies = new FilteredElementCollector(revitDoc, selectedIds).OfClass(typeof(AssemblyInstance)).Cast<AssemblyInstance>();
      return CmdResult.Succeeded;
    }

    /// <summary>
    /// Returns the members in the same six reinforcement categories that isRebarAssembly uses, so
    /// non-reinforcement members such as the concrete host are left out.
    /// </summary>
    private static IEnumerable<Element> GetBarsFromAssembly( AssemblyInstance assembly )
    {
      ICollection<BuiltInCategory> listBIC = new List<BuiltInCategory>()
      {
        BuiltInCategory.OST_Rebar,
        BuiltInCategory.OST_PathRein,
        BuiltInCategory.OST_Coupler,
        BuiltInCategory.OST_FabricReinforcement,
        BuiltInCategory.OST_FabricReinforcementWire,
        BuiltInCategory.OST_AreaRein
      };

      ElementMulticategoryFilter mcf = new ElementMulticategoryFilter(listBIC);
      FilteredElementCollector fec = new FilteredElementCollector(assembly.Document, assembly.GetMemberIds() );

      return fec.WherePasses(mcf).Cast<Element>();
    }

    /// <summary>
    /// Chooses the frame for bar coordinates, in this order: the assembly transform relative to the
    /// first wall member; then relative to the first member hosted by a wall, or by a part whose
    /// main element is a wall; otherwise the assembly's own transform. In the part case the
    /// transform is taken relative to the part itself, not its wall.
    /// </summary>
    private static Transform GetHostTrf( AssemblyInstance assembly )
    {
      Transform trf = assembly.GetTransform();

      IEnumerable<Element> assemblyElements = assembly.GetMemberIds().ToElements( assembly.Document );

      IEnumerable<Element> wallElements = assemblyElements.Where(elem => elem is Wall);
      if (wallElements.any())
      {
        trf = assembly.GetAssemblyTransform(wallElements.First());
        return trf;
      }

      foreach ( Element elem in assemblyElements )
      {
        Element hostElem = elem.getHost();
        if ( hostElem is Wall )
        {
          trf = assembly.GetAssemblyTransform( hostElem );
          return trf;
        }
        else if ( hostElem is Part )
        {

          Part part = hostElem as Part;
          Element mainEl = DbUtils.GetMainElement( part );

          if ( mainEl is Wall )
          {
            trf = assembly.GetAssemblyTransform( hostElem );
            return trf;
          }
        }
      }

      return trf;
    }
    /// <summary>
    /// Replaces characters not allowed in file names with an underscore and posts a warning if
    /// anything changed. A reserved result posts a second warning and returns null, which every
    /// caller treats as a failed export of that assembly.
    /// </summary>
    private static string GetFileName( AssemblyInstance assembly )
    {
      string cmbName = FileNameParser.RemoveIllegalFileNameChars(assembly.Name, "_");
      if ( string.Compare( cmbName, assembly.Name ) != 0 )
      {
        ItFailures.PostFailure(ItFailures.GenCAMAssemblyNameWarn, assembly.Id);
      }

      if(ItGlobals.IsReservedFileName(cmbName, false))
      {
        ItFailures.PostFailure(ItFailures.GenCAMAssemblyNameReservedWarn, assembly.Id);
        return null;
      }

      return cmbName;
    }
  }
}
