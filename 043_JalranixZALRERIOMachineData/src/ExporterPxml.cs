/*
 * Converts one precast assembly, with one or two shells of Revit parts, into PXML data and later
 * serializes the accumulated document to a file. ExportImpl collects shell data, part solids and
 * assembly placement. It then creates a product under the document's single order, adds one slab
 * per shell (outlines, mounting parts, cutouts and steel) and finally moves that product's
 * geometry to the origin. PxmlDoc is created lazily by the first product and keeps growing across
 * exports. WriteToFile serializes it and clears it, so each export run ends with one WriteToFile
 * call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalranix.ZALRERIO.MachineData.PXML;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB.Structure;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using static Jalranix.ZALRERIO.MachineData.CamGeomData;

namespace Jalranix.ZALRERIO.MachineData
{
#region ExporterPxml
  /// <summary>
  /// Holds the PXML document under construction between export calls; every product added by
  /// ExportImpl lands in the same document until WriteToFile clears it.
  /// </summary>
  class ExporterPxml : ExporterBase
  {
    /// <summary>
    /// Null until GetOrAddOrderInstance creates it for the first product, and set back to null
    /// after a successful write, so the next export builds a fresh document.
    /// </summary>
    private ItDocument PxmlDoc { get; set; }
    /// <summary>
    /// Replaces every element UniqueId as ObjectID when the stable-GUID debug mode is on, so
    /// repeated exports produce identical output.
    /// </summary>
    private const string _testGuid = "8F7199D6-9EEF-4988-ACAA-A5B5826BA053";
    /// <summary>
    /// Returns false on missing input or parts, on failed assembly data or on unreadable part
    /// solids. Once AddProduct has run, the product stays in the order even if a slab later fails,
    /// because the return value only reports the outcome.
    /// </summary>
    protected override bool ExportImpl(IElementData elementData, CamProjectData projectData)
    {
      ItDebug.assert(projectData != null, "projectData can not be null");
      ItDebug.assert(elementData != null, "elementData can not be null");
      if (projectData == null || elementData == null)
      {
        return false;
      }

      // The second-shell list stays null when the assembly has no second shell; the Union below
      // and the check before the second slab both handle that null.
      CamShellData? camShellData = CamShellData.Create(elementData);
      List<RevitElement<Part>> partsList  = camShellData?.FirstShell?.Parts;
      List<RevitElement<Part>> partsList2 = camShellData?.SecondShell?.Parts;

      // Without first-shell parts there is nothing to build a slab from, and AddSlabToProduct
      // would fail on First().
      if (elementData.isNull() || partsList.none())
      {
        return false;
      }
      // Union merges both shells and drops any element that appears in both, so solids are read
      // once per part.
      List<RevitElement<Part>> resultList = partsList
        .Union(partsList2 ?? Enumerable.Empty<RevitElement<Part>>())
        .ToList();

      AssemblyInstance assemblyInstance = elementData.AssemblyInstance;
      ItGePoint3d        startPoint;
      ItGeVector3d       shiftingDirection, spanDirection;
      double             dHeight;

      // Gives the assembly height plus the palette origin and the span and shifting directions,
      // all in assembly coordinates; needed before the product can be created.
      bool bResult = GetAssemblyData(elementData, out dHeight, out startPoint, out shiftingDirection, out spanDirection);
      if (!bResult)
      {
        return false;
      }

      // First shell
      ItGeMatrix3d      matWcsToPalletteThisShell = camShellData.FirstShell.MatWcsToPaletteThisShell;
      CamGeomData       geomData                  = camShellData.FirstShell.GeomData;
      ReinfSorter       reinfSorter               = camShellData.FirstShell.ReinfSorter;
      VoidsAndMountParts voidsData                = camShellData.FirstShell.VoidsAndMountParts;

      // Second shell
      ItGeMatrix3d      matWcsToPalletteThisShellSecondShell = null;
      CamGeomData       geomDataSecondShell                  = null;
      ReinfSorter       reinfSorterSecondShell               = null;
      VoidsAndMountParts voidsDataSecondShell                = null;
   
      if (camShellData.SecondShell != null)
      {
        matWcsToPalletteThisShellSecondShell = camShellData.SecondShell.MatWcsToPaletteThisShell;
        geomDataSecondShell                  = camShellData.SecondShell.GeomData;
        reinfSorterSecondShell               = camShellData.SecondShell.ReinfSorter;
        voidsDataSecondShell                 = camShellData.SecondShell.VoidsAndMountParts;
      }
      // The joined set holds the voids of both shells, so the solids read for either shell exclude
      // openings and mounting parts from both.
      VoidsAndMountParts joinVoidsPars = VoidsAndMountParts.Join(voidsData, voidsDataSecondShell);
      // Solids are read for the parts of both shells in one map. The slab only uses the map as its
      // source of outlines, so every part in it becomes a lot of the first slab.
      bool solidBoxesOfPartsInAssemblyRes =
        GetSolidsFromEachPartOfAssembly(assemblyInstance, ShellType.First, joinVoidsPars, resultList,
                                        out var mapPartSolid);

      if (!solidBoxesOfPartsInAssemblyRes)
      {
        ItFailures.PostFailure(ItFailures.CAMObjectWithoutValidGeometry, assemblyInstance.Id);
        return false;
      }

      // The same transform shifts the start point here and the outlines and steel in MoveToOrigin,
      // so product coordinates and slab geometry share one origin.
      ItGeMatrix3d transToOrigin = GetTranslateToOrigin(elementData, camShellData, false);
      startPoint.transformBy(transToOrigin);

      var product = AddProduct(elementData, dHeight, projectData, spanDirection, shiftingDirection, startPoint);

      // The bounding block of the first-shell parts in palette coordinates supplies the slab's
      // MaxLength and MaxWidth.
      ItGeBoundBlock3d slabExtents = GetPartsExtent(partsList, matWcsToPalletteThisShell);

      ItGeVector3d viewDirection = elementData.GetViewDirection(ShellType.First);
      var          result        = AddSlabToProduct(product, elementData, partsList, reinfSorter, slabExtents,
                                                    mapPartSolid, viewDirection, geomData, ShellType.First,
                                                    matWcsToPalletteThisShell);

      // The second slab is only added when the first succeeded and a second shell exists; its
      // result then replaces the first one as the method's outcome.
      if (result && partsList2.isNotNull())
      {
        bool solidBoxesOfPartsInAssemblyRes2 = GetSolidsFromEachPartOfAssembly(assemblyInstance, ShellType.Second, joinVoidsPars,
                                                                         resultList, out var mapPartSolid2);

        if (!solidBoxesOfPartsInAssemblyRes2)
        {
          ItFailures.PostFailure(ItFailures.CAMObjectWithoutValidGeometry, assemblyInstance.Id);
          return false;
        }
         
        slabExtents = GetPartsExtent(partsList2, matWcsToPalletteThisShellSecondShell);

        ItGeVector3d viewDirection2 = elementData.GetViewDirection(ShellType.Second);
        result       = AddSlabToProduct(product, elementData, partsList2, reinfSorterSecondShell,
                                        slabExtents, mapPartSolid2, viewDirection2, geomDataSecondShell,
                                        ShellType.Second, matWcsToPalletteThisShellSecondShell);
      }

      // Runs once after both slabs are in the product, so both are shifted by the same matrix.
      MoveToOrigin(product, assemblyInstance, transToOrigin);

      return result;
    }

    /// <summary>
    /// Valid once per built document: a successful write nulls PxmlDoc, so a second call returns
    /// false. IO and serialization errors return false and keep the document in memory.
    /// </summary>
    public override bool WriteToFile(FileInfo outputFile)
    {
      ItDebug.assert(PxmlDoc != null, "WriteToFile must be called only once!");
      ItDebug.assert(outputFile != null, "outputFile can not be null");
      if (PxmlDoc == null || outputFile == null)
      {
        return false;
      }

      // Units are converted on the document right before serialization, so the export steps above
      // work in the model's own units.
      PxmlDoc.convertUnits();

      try
      {
        // CreateText overwrites any existing file; the using block closes the writer even when
        // Serialize throws.
        using (TextWriter textWriter = outputFile.CreateText())
        {
          serializer.Serialize(textWriter, PxmlDoc, PxmlDoc.Namespaces);
          
          // Set PXML serializer to null because it has dead information after it will save to file
          PxmlDoc = null;
          
          return true;
        }
      }
      catch (Exception e) when (e is IOException || e is InvalidOperationException)
      {
        return false;
      }
    }

    /// <summary>
    /// Read once per type load and written into every order's ApplicationVersion.
    /// </summary>
    static readonly string PrecastApplicationVersion = AssemblyLoader.GetCAMFileVersion();
    /// <summary>
    /// Gives the serialized root element its fixed name and namespace instead of the class name of
    /// ItDocument.
    /// </summary>
    static readonly XmlRootAttribute rootAttribute = new XmlRootAttribute("PXML_Document")
    {
      Namespace = "http://progress-m.com/ProgressXML/Version1"
    };
    /// <summary>
    /// Built once and shared by all instances, because creating an XmlSerializer is costly.
    /// </summary>
    static readonly XmlSerializer serializer = new XmlSerializer(typeof(ItDocument), rootAttribute);

    /// <summary>
    /// Builds one slab for one shell and appends it to the product. Area, weight, volume, material
    /// and density come from the first part only. Lots, mounting parts and steel come from the
    /// solids map and from every part. The returned value is WriteLotsToSlab's result, but the slab
    /// is added to the product even when that result is false.
    /// </summary>
    bool AddSlabToProduct(ItProduct product, IElementData elementData,
      IEnumerable<RevitElement<Part>> partsList,
      ReinfSorter reinfSorter, ItGeBoundBlock3d partsExtent,
      Dictionary<RevitElement<Part>, ItSolid> solidsMap, ItGeVector3d viewDirection, 
      CamGeomData camGeomData, ShellType shellType, ItGeMatrix3d matWcsToPalette)
    {
      ItDebug.assert(product != null, "product can not be null");
      ItDebug.assert(elementData != null, "elementData can not be null");
      ItDebug.assert(partsList != null, "partsList can not be null");
      ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
      ItDebug.assert(partsExtent != null, "partsExtent can not be null");
      ItDebug.assert(solidsMap != null, "solidsMap can not be null");
      ItDebug.assert(viewDirection != null, "viewDirection can not be null");
      ItDebug.assert(camGeomData != null, "camGeomData can not be null");
      ItDebug.assert(matWcsToPalette != null, "matWcsToPalette can not be null");
      if (product == null || elementData == null
        || partsList == null || reinfSorter == null
        || partsExtent == null || solidsMap == null || viewDirection == null
        || camGeomData == null || matWcsToPalette == null)
      {
        return false;
      }
      
      // Materialized once because the sequence is enumerated several times below; it must not be
      // empty, since First() throws on an empty list.
      partsList = partsList.ToList();
      // Product type 2 gives "02"; any other value, e.g. 1 or 20, gives "01".
      var productTypeString = elementData.GetProductType(shellType) == 2 ? "02" : "01";
      var firstPart = partsList.First();
     
      Material? material = firstPart.material();
      double layerUnitWeight = GetLayerUnitWeightInKgPerCubeFeet(material, firstPart.Id);

      double netConcreteVolume = GetNetConcreteVolume(firstPart, reinfSorter);
      double totalArea = GetTotalArea(elementData, new[] { firstPart });
      
      ItSlab slab = new ItSlab()
      {
        PartType = productTypeString,
        SlabArea = totalArea,
        SlabWeight = netConcreteVolume * layerUnitWeight,
        MaxLength = partsExtent.maxPoint.x - partsExtent.minPoint.x,
        MaxWidth = partsExtent.maxPoint.y - partsExtent.minPoint.y,
        ProductionThickness = getSlabProductionThickness(elementData, partsList, camGeomData, matWcsToPalette, reinfSorter),
        NetConcreteVolume = netConcreteVolume,
        Material = material?.Name ?? string.Empty,
        Density = layerUnitWeight,
      };
      WriteAdditionalSlabFields(slab, elementData);

      // Lots must be written before the mounting parts: StoreVoidData attaches cutouts to the
      // first main outline, and only WriteLotsToSlab creates main outlines.
      bool res = WriteLotsToSlab(elementData, slab, solidsMap,
                                 viewDirection, camGeomData, reinfSorter,
                                 matWcsToPalette);
      StoreMountingPartsData(camGeomData, slab, shellType);
      // Collect steel elements from all parts within the assembly
      foreach (var part in partsList)
      {
        // Each part contributes only the steel groups hosted by that part, so steel is not
        // duplicated across parts.
        var steelElements = GetSteelElements(reinfSorter, part, shellType, matWcsToPalette);
        slab.steelList.AddRange(steelElements);
      }
      product.slabList.Add(slab);
      return res;
    }

    /// <summary>
    /// Creates a reinforcement sorter for one shell using that shell's element filter, and sorts it
    /// before returning so the steel groups are ready to query.
    /// </summary>
    ReinfSorter GetReinforcementSorter(IElementData elementData, CamGeomData camGeomData,
      ItGeMatrix3d wcsToPalette, ShellType shellType)
    {
      ItDebug.assert(elementData != null, "elementData can not be null");
      ItDebug.assert(camGeomData != null, "camGeomData can not be null");
      ItDebug.assert(wcsToPalette != null, "wcsToPalette can not be null");
      if (elementData == null || camGeomData == null || wcsToPalette == null)
      {
        return null;
      }
      
      Func<Element, bool> functionSelectionElements = elementData.GetReinforcementFilter(shellType);
      AssemblyInstance assemblyInstance = elementData.AssemblyInstance;
      ReinfSorter reinfSorter =
        new ReinfSorter(assemblyInstance, 
                        camGeomData, 
                        wcsToPalette,
                        functionSelectionElements);
      reinfSorter.SortElements(shellType);
      return reinfSorter;
    }

    /// <summary>
    /// Creates the product, attaches it to the document's single order and initializes it with
    /// type, production number, thickness, assembly count and project coordinates. The product is
    /// added to the order before it is initialized.
    /// </summary>
    ItProduct AddProduct(IElementData elementData, double productThickness, CamProjectData projectData, ItGeVector3d spanDirection, ItGeVector3d shiftingDirection, ItGePoint3d startPoint)
    {
      ItDebug.assert(elementData != null, "elementData can not be null");
      ItDebug.assert(projectData != null, "projectData can not be null");
      ItDebug.assert(spanDirection != null, "spanDirection can not be null");
      ItDebug.assert(shiftingDirection != null, "shiftingDirection can not be null");
      ItDebug.assert(startPoint != null, "startPoint can not be null");
      if (elementData == null || projectData == null 
        || spanDirection == null || shiftingDirection == null || startPoint == null)
      {
        return null;
      }
      
      // PXML Element Structure
      AssemblyInstance assemblyInstance = elementData.AssemblyInstance;
      Document document = assemblyInstance.Document;
      ItOrder order = GetOrAddOrderInstance(document, projectData);
      
      ItProduct product = new ItProduct();
      order.productList.Add(product);
      ProjectCoordinates projectCoordinates = GetProjectCoordinates(assemblyInstance, spanDirection, shiftingDirection, startPoint);
      // The position is the number of instances of this assembly's type, e.g. three identical
      // placed assemblies give 3.
      int assemblyPostion = assemblyInstance.assemblyType().instances().Count;
      string production = GetProductionNumberString(assemblyInstance);

      string productTypeString = GetProductTypeString(elementData);
      
      product.Initialize(productTypeString, production, productThickness, assemblyPostion, projectCoordinates);
      // Only wall element data carries a double-wall gap; other element kinds leave DoubleWallsGap
      // at its default.
      if (elementData is ElementDataWallML wall)
      {
        var wallDoubleGap = elementData.GetDoubleWallGap();
        product.DoubleWallsGap = wallDoubleGap;
      }

      return product;
    }

    /// <summary>
    /// Maps the first shell's product type to a PXML code: 1 and 2 give "DW" and 20 gives "TW". Any
    /// other value is padded to two digits, e.g. 5 gives "05", while 123 stays "123".
    /// </summary>
    string GetProductTypeString(IElementData elementData)
    {
      ItDebug.assert(elementData != null, "elementData can not be null");
      if (elementData == null)
      {
        return string.Empty;
      }
      int productType = elementData.GetProductType(ShellType.First);
      switch (productType)
      {
        case 1:
        case 2:
          return "DW";
        case 20:
          return "TW";
        default:
          return productType.ToString("00");
      }
    }

    /// <summary>
    /// Returns the document's first order, creating the document and the order on first use. The
    /// order is filled from the projectData of that first call only; later calls get the existing
    /// order, and their projectData is not used.
    /// </summary>
    ItOrder GetOrAddOrderInstance(Document document, CamProjectData projectData)
    {
      ItDebug.assert(document != null, "document can not be null");
      ItDebug.assert(projectData != null, "projectData can not be null");
      if (document == null || projectData == null)
      {
        return null;
      }
      if (PxmlDoc.isNull())
      {
        // The document is keyed by the project's UniqueId, or by an empty string when
        // ProjectInformation is absent.
        PxmlDoc = new ItDocument(document.ProjectInformation?.UniqueId ?? string.Empty);
      }

      bool isOrderNodeExists = PxmlDoc.Orders.Any();
      if (isOrderNodeExists)
      {
        return PxmlDoc.Orders.FirstOrDefault();
      }

      ItOrder order = new ItOrder
      {
        OrderNo = projectData.General.OrderNumber,
        Component = projectData.General.Component,
        Storey = projectData.General.Storey,
        DrawingNo = projectData.General.DrawingNumber,

        DrawingDate = projectData.DrawingData.Date,
        DrawingRevision = projectData.DrawingData.Revision,
        DrawingAuthor = projectData.DrawingData.Author,
        Comment = projectData.CommentPXML
      };

      FillProjectDescription(order, projectData);

      FillBuildingSite(order, projectData);

      FillBuildingOwner(order, projectData);

      // [API data] Generic Order Info
      FillGenericOrderInfo(order, projectData);

      // [Application data]
      FillApplicationData(order, document);

      PxmlDoc.Orders.Add(order);
      return order;
    }

    /// <summary>
    /// Generic order slots 13 to 20 take the free generic lines; together with the helpers below
    /// they fill slots 01 to 20 without overlap.
    /// </summary>
    static void FillGenericOrderInfo(ItOrder order, CamProjectData projectData)
    {
      ItDebug.assert(order != null, "order can not be null");
      ItDebug.assert(projectData != null, "projectData can not be null");
      if (order == null || projectData == null)
      {
        return;
      }
      order.GenericOrderInfo13 = projectData.GenericOrderInfo.Line13;
      order.GenericOrderInfo14 = projectData.GenericOrderInfo.Line14;
      order.GenericOrderInfo15 = projectData.GenericOrderInfo.Line15;
      order.GenericOrderInfo16 = projectData.GenericOrderInfo.Line16;
      order.GenericOrderInfo17 = projectData.GenericOrderInfo.Line17;
      order.GenericOrderInfo18 = projectData.GenericOrderInfo.Line18;
      order.GenericOrderInfo19 = projectData.GenericOrderInfo.Line19;
      order.GenericOrderInfo20 = projectData.GenericOrderInfo.Line20;
    }

    /// <summary>
    /// The add-in name and GUID come from the active add-in of the document's application; the
    /// version is the value cached once in PrecastApplicationVersion.
    /// </summary>
    static void FillApplicationData(ItOrder order, Document doc)
    {
      ItDebug.assert(order != null, "order can not be null");
      ItDebug.assert(doc != null, "doc can not be null");
      if (order == null || doc == null)
      {
        return;
      }
      order.ApplicationName = doc.Application.ActiveAddInId.GetAddInNameFromDocument(doc);
      order.ApplicationGUID = doc.Application.ActiveAddInId.GetGUID().ToString();
      order.ApplicationVersion = PrecastApplicationVersion;
    }

    /// <summary>
    /// Building owner data fills generic slots 09 to 12.
    /// </summary>
    static void FillBuildingOwner(ItOrder order, CamProjectData projectData)
    {
      ItDebug.assert(order != null, "order can not be null");
      ItDebug.assert(projectData != null, "projectData can not be null");
      if (order == null || projectData == null)
      {
        return;
      }
      order.GenericOrderInfo09 = projectData.BuildingOwner.Name;
      order.GenericOrderInfo10 = projectData.BuildingOwner.Street;
      order.GenericOrderInfo11 = projectData.BuildingOwner.ZipCode;
      order.GenericOrderInfo12 = projectData.BuildingOwner.Place;
    }

    /// <summary>
    /// Building site data fills generic slots 05 to 08.
    /// </summary>
    static void FillBuildingSite(ItOrder order, CamProjectData projectData)
    {
      ItDebug.assert(order != null, "order can not be null");
      ItDebug.assert(projectData != null, "projectData can not be null");
      if (order == null || projectData == null)
      {
        return;
      }
      order.GenericOrderInfo05 = projectData.BuildingSite.Name;
      order.GenericOrderInfo06 = projectData.BuildingSite.Street;
      order.GenericOrderInfo07 = projectData.BuildingSite.ZipCode;
      order.GenericOrderInfo08 = projectData.BuildingSite.Place;
    }

    /// <summary>
    /// The four project description lines fill generic slots 01 to 04.
    /// </summary>
    static void FillProjectDescription(ItOrder order, CamProjectData projectData)
    {
      ItDebug.assert(order != null, "order can not be null");
      ItDebug.assert(projectData != null, "projectData can not be null");
      if (order == null || projectData == null)
      {
        return;
      }
      order.GenericOrderInfo01 = projectData.ProjectDescription.Line1;
      order.GenericOrderInfo02 = projectData.ProjectDescription.Line2;
      order.GenericOrderInfo03 = projectData.ProjectDescription.Line3;
      order.GenericOrderInfo04 = projectData.ProjectDescription.Line4;
    }

    /// <summary>
    /// The start point and both directions are mapped from assembly coordinates into project
    /// coordinates through the assembly's ecs matrix, and then combined with the building extents.
    /// </summary>
    ProjectCoordinates GetProjectCoordinates(AssemblyInstance assemblyInstance, ItGeVector3d spanDirection, ItGeVector3d shiftingDirection, ItGePoint3d startPoint)
    {
      ItDebug.assert(assemblyInstance != null, "assemblyInstance can not be null");
      ItDebug.assert(spanDirection != null, "spanDirection can not be null");
      ItDebug.assert(shiftingDirection != null, "shiftingDirection can not be null");
      ItDebug.assert(startPoint != null, "startPoint can not be null");
      if (assemblyInstance == null || spanDirection == null || shiftingDirection == null || startPoint == null)
      {
        return null;
      }
      
      ItGeBoundBlock3d? buildingExtents = GetBuildingExtents(assemblyInstance.Document);

      ItGeMatrix3d matAssemblToProject = assemblyInstance.ecs();
      ItGeVector3d spanDirInProject = matAssemblToProject * spanDirection;
      ItGeVector3d shiftDirInProject   = matAssemblToProject * shiftingDirection;
      ItGePoint3d  startPointInProject = matAssemblToProject * startPoint;

      ProjectCoordinates projectCoordinates = new ProjectCoordinates();
      SetProjectCoordinates(projectCoordinates, startPointInProject, buildingExtents, spanDirInProject, shiftDirInProject);
      // Runs after all values are set so it sees the final coordinates.
      projectCoordinates.RemoveNegativeZero();

      return projectCoordinates;
    }

    /// <summary>
    /// Copies up to four slab info fields into GenericInfo01 to 04 in order; e.g. two fields set 01
    /// and 02 and leave 03 and 04 unset, and fields beyond the fourth are ignored.
    /// </summary>
    void WriteAdditionalSlabFields(ItSlab slab, IElementData elementData)
    {
      ItDebug.assert(slab != null, "slab can not be null");
      ItDebug.assert(elementData != null, "elementData can not be null");
      if (slab == null || elementData == null)
      {
        return;
      }
      List<string> fields = elementData.GetSlabInfoFields();
      if (fields.none())
      {
        return;
      }

      slab.GenericInfo01 = fields[0];
      if (fields.Count > 1)
      {
        slab.GenericInfo02 = fields[1];
      }
      if (fields.Count > 2)
      {
        slab.GenericInfo03 = fields[2];
      }
      if (fields.Count > 3)
      {
        slab.GenericInfo04 = fields[3];
      }
    }

    /// <summary>
    /// The out values are preset so the failure paths leave null directions and points. dHeight is
    /// NaN when elementData is null, and 0 when GetAssemblyViewDirAndHeight fails.
    /// </summary>
    bool GetAssemblyData(IElementData elementData, out double dHeight, // Height in 'view direction'
      out ItGePoint3d startPoint, out ItGeVector3d shiftingDirection, out ItGeVector3d spanDirection)
    {
      startPoint        = null;
      shiftingDirection = null;
      spanDirection     = null;
      dHeight           = double.NaN;

      ItDebug.assert(elementData != null, "elementData can not be null");
      if (elementData == null)
      {
        return false;
      }
      
      bool result = GetAssemblyViewDirAndHeight(elementData, out dHeight);
      if (result)
      {
        // Inverting the assembly-to-palette matrix maps palette coordinates back into assembly
        // coordinates.
        ItGeMatrix3d matFrom1StShellToAssembly = elementData.MatAssemblyToPalette1stShell.inverse(); 

        // The palette origin expressed in assembly coordinates becomes the product's start point.
        startPoint = ItGePoint3d.kOrigin.transformBy(matFrom1StShellToAssembly);

        shiftingDirection = elementData.GetShiftingDirection();
        shiftingDirection.transformBy(matFrom1StShellToAssembly);
        
        spanDirection = elementData.GetSpanDirection();
        spanDirection.transformBy(matFrom1StShellToAssembly);
      }
      return result;
    }
    
    /// <summary>
    /// Reads one solid per part for the given shell, leaving out the geometry of openings, doors,
    /// windows and mounting parts so they do not merge into the concrete solids.
    /// </summary>
    bool GetSolidsFromEachPartOfAssembly(AssemblyInstance instance, ShellType shellType,
      VoidsAndMountParts voidsData,
      IEnumerable<RevitElement<Part>> parts, out Dictionary<RevitElement<Part>, ItSolid> mapPartSolid)
    {
      mapPartSolid = null;
      ItDebug.assert(instance != null, "instance can not be null");
      ItDebug.assert(voidsData != null, "voidsData can not be null");
      ItDebug.assert(parts != null, "parts can not be null");
      if (instance == null || voidsData == null || parts == null)
      {
        return false;
      }
     
      List<ElementId> excludedIds = voidsData.openings.Select(opening => opening.Id).ToList();
      excludedIds.AddRange(voidsData.doorsAndWindows.Select(doorWin => doorWin.Id));
      excludedIds.AddRange(voidsData.mountingParts.Select(mountingPart => mountingPart.Id));
      
      bool resultOfReading = instance.getSolidsFromEachPartOfAssembly(shellType, out mapPartSolid, excludedIds, parts);
      return resultOfReading;
    }

    /// <summary>
    /// Adds one main "lot" outline per part in the solids map. Returns true only when at least one
    /// outline was added and no part failed, so an empty map returns false.
    /// </summary>
    bool WriteLotsToSlab(IElementData elementData, ItSlab slab, Dictionary<RevitElement<Part>, ItSolid> mapPartSolid,
                         ItGeVector3d viewDirection, CamGeomData camGeomData, 
                         ReinfSorter reinfSorter, ItGeMatrix3d matWcsToPalette)
    {
      ItDebug.assert(elementData != null, "elementData can not be null");
      ItDebug.assert(slab != null, "slab can not be null");
      ItDebug.assert(mapPartSolid != null, "mapPartSolid can not be null");
      ItDebug.assert(viewDirection != null, "viewDirection can not be null");
      ItDebug.assert(camGeomData != null, "camGeomData can not be null");
      ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
      ItDebug.assert(matWcsToPalette != null, "matWcsToPalette can not be null");
      if (elementData == null || slab == null || mapPartSolid == null || viewDirection == null 
       || camGeomData == null || reinfSorter == null || matWcsToPalette == null)
      {
        return false;
      }
      
      bool res = false;
      foreach (var keyvalue in mapPartSolid)
      {
        var part      = keyvalue.Key;
        var solid     = keyvalue.Value;
        var resOfSolidInDirection =
          GetPartData(elementData, part, solid, viewDirection, matWcsToPalette, out var contourPart);

        // Returns false, so one part without a
        // contour fails the whole slab; outlines added for earlier parts stay in the slab.
        if (!resOfSolidInDirection || contourPart.none())
        {
          ItFailures.PostFailure(ItFailures.CAMObjectWithoutValidGeometry, part.Id);
          return false;
        }

        // get result part extent in machine coordinate system
        ItGeRectangle partExtent = contourPart.extents();
        // A contour whose extents have zero area gives no usable lot, so it fails like a missing
        // contour.
        if (partExtent == null || partExtent.area.Eq(0, -1))
        {
          ItFailures.PostFailure(ItFailures.CAMObjectWithoutValidGeometry, part.Id);
          return false;
        }

        // The lot height is the part's own box thickness, not the assembly height.
        double          partBoxThickness = elementData.GetBoxThickness(part.getLocalExtents(false));
        // Every lot outline is marked as the main outline and carries the slab's net volume, which
        // is taken from the first part only.
        ItOutline outline = new ItOutline        
        {
          Name             = part.shellType().ToString(),
          ConcreteQuality  = slab.Material,
          Height           = partBoxThickness,
          UnitWeight       = slab.Density,
          type             = "lot",
          ObjectID         = DbgModesContainer.Instance().CAMStablePXMLGuids ? _testGuid : part.UniqueId,
          isMainOutline    = true,
          Volume           = slab.NetConcreteVolume
        };
        SetZPositionOfContour(elementData, part, outline);
        
        foreach (var contourel in contourPart)
        {
          ItShape   shape         = new ItShape { Cutout = false };

          // Polylines with fewer than three points are skipped, so an outline can be added without
          // shapes.
          if (contourel.getPoints(out List<ItGePoint3d> pnts) >= 3)
          {
            foreach (var curpnt in pnts)
            {
              ItSVertex sVertex = new ItSVertex { X = curpnt.x, Y = curpnt.y };
              shape.sVertexList.Add(sVertex);
            }

            outline.shapeList.Add(shape);
          }
        }

        slab.outlineList.Add(outline);
        res = true;
      }

      return res;
    }

    /// <summary>
    /// Leaves the outline's Z at its default when the element data reports a contour position equal
    /// to zero.
    /// </summary>
    void SetZPositionOfContour(IElementData elementData, RevitElement<Part> part, ItOutline outline)
    {
      ItDebug.assert(elementData != null, "elementData can not be null");
      ItDebug.assert(part != null, "part can not be null");
      ItDebug.assert(outline != null, "outline can not be null");
      if (elementData == null || part == null || outline == null)
      {
        return;
      }

      var zPositionOfContour = elementData.GetZPositionOfContour(part);
      if (zPositionOfContour.Eq(0, -1))
      {
        return;
      }

      outline.Z = zPositionOfContour;
    }

    /// <summary>
    /// Projects a part solid onto the view direction and returns its single outer contour in
    /// palette coordinates. contourPart is never null on return; it is an empty list whenever no
    /// contour of positive length is found.
    /// </summary>
    bool GetPartData(IElementData elementData, RevitElement<Part> part, ItSolid rawPartSolid, ItGeVector3d viewDirection, 
                     ItGeMatrix3d matWcsToPalette, out List<ItGePolyline2d> contourPart)
    {
      bool              res                   = false;
      contourPart = new List<ItGePolyline2d>();
      ItDebug.assert(elementData != null, "elementData can not be null");
      ItDebug.assert(part != null, "part can not be null");
      ItDebug.assert(rawPartSolid != null, "rawPartSolid can not be null");
      ItDebug.assert(viewDirection != null, "viewDirection can not be null");
      ItDebug.assert(matWcsToPalette != null, "matWcsToPalette can not be null");
      ItDebug.assert(contourPart != null, "contourPart can not be null");
      if (elementData == null || part == null || rawPartSolid == null 
       || viewDirection == null || matWcsToPalette == null || contourPart == null)
      {
        return false;
      }
      
      // Transform view direction to world coordinate of Machine
      ItGeVector3d outlineVector = new ItGeVector3d(viewDirection);
      // The view direction is given in assembly coordinates; the assembly's ecs matrix maps it to
      // world coordinates, where the solid polylines are.
      outlineVector.transformBy(elementData.AssemblyInstance.ecs());
      
      // Get contour
      ItGePolyline2d?         slabContour2d     = null;
      List<ItGePolyline2d>? polysSolid = rawPartSolid.asPolyList();

      if (polysSolid.any())
      {
        slabContour2d = polysSolid.getSingleKontur(outlineVector, true, false);
      }

      if (slabContour2d != null && slabContour2d.len.Gt(0, -1))
      {
        contourPart.Add(slabContour2d);
        // The contour is found in world coordinates and only then moved to the palette, so the
        // view direction and the solid share one coordinate system.
        contourPart.transformBy(matWcsToPalette);

        res = true;
      }

      return res;
    }

    /// <summary>
    /// Always true for non-null element data; the height is the box thickness of the assembly's
    /// local extents, and it is 0 on failure.
    /// </summary>
    internal bool GetAssemblyViewDirAndHeight(IElementData elementData, out double dHeight)
    {
      dHeight         = 0;
      ItDebug.assert(elementData != null, "elementData can not be null");
      if (elementData.isNull())
      {
        return false;
      }
      
      ItGeBoundBlock3d extents = elementData.AssemblyInstance.getLocalExtents();
      dHeight = elementData.GetBoxThickness(extents);
      return true;
    }

    /// <summary>
    /// Mounting parts flagged as openings without geometry become cutouts in the main lot outline;
    /// all others get their own mountpart outline.
    /// </summary>
    void StoreMountingPartsData(CamGeomData data, ItSlab slab, ShellType shellType)
    {
      ItDebug.assert(data != null, "data can not be null");
      ItDebug.assert(slab != null, "slab can not be null");
      if (data == null || slab == null)
      {
        return;
      }
  
      foreach (var mountingPart in data.MountingParts)
      {
        if (mountingPart.IsOpeningWithoutGeometry)
        {
          StoreVoidData(mountingPart, slab);
        }
        else
        {
          StoreMountingPartData(mountingPart, slab, shellType);
        }
      }
    }
    
    /// <summary>
    /// Writes one mountpart outline positioned at the part's installation height for the shell.
    /// Contours with fewer than three points post a geometry failure and are skipped without
    /// affecting the slab result.
    /// </summary>
    void StoreMountingPartData(MountingPartData data, ItSlab slab, ShellType shellType)
    {
      ItDebug.assert(data != null, "data can not be null");
      ItDebug.assert(slab != null, "slab can not be null");
      if (data == null || slab == null)
      {
        return;
      }
      
      if (data.Contour.Count < 3)
      {
        ItFailures.PostFailure(ItFailures.CAMObjectWithoutValidGeometry, data.ElementId);
        return;
      }

      // The mount type is fixed at 0, so MountPartType is always "00".
      int mountType = 0;
      
      string name           = data.Name;
      string mountPartType   = mountType.ToString("D2");
      double position        = data.GetInstallationHeight(shellType);
      double height          = data.Height;
      ItOutline outline = new ItOutline
      {
        Name              = name,
        MountPartType     = mountPartType,
        type             = "mountpart",
        Height            = height,
        MountingInstruction = 0,
        ObjectID          = DbgModesContainer.Instance().CAMStablePXMLGuids ? _testGuid : data.UniqueId,
        Z                 = position
      };

      ItShape itShape = new ItShape { Cutout = false };
      foreach (ItGePoint3d contourPoint in data.Contour)
      {
        ItSVertex sVertex = new ItSVertex { X = contourPoint.x, Y = contourPoint.y };
        itShape.sVertexList.Add(sVertex);
      }

      outline.shapeList.Add(itShape);

      slab.outlineList.Add(outline);
    }

    /// <summary>
    /// Adds the opening as a cutout shape of the first main outline. Without any lot outline the
    /// opening is dropped, and unlike StoreMountingPartData this method has no point-count check.
    /// </summary>
    void StoreVoidData(MountingPartData data, ItSlab slab)
    {
      ItDebug.assert(data != null, "data can not be null");
      ItDebug.assert(slab != null, "slab can not be null");
      if (data == null || slab == null)
      {
        return;
      }
      
      var mainOutline = slab.outlineList.FirstOrDefault(outline => outline.isMainOutline);
      if (mainOutline == null)
      {
        return;
      }
      ItShape itShape = new ItShape { Cutout = true };
      foreach (ItGePoint3d contourPoint in data.Contour)
      {
        ItSVertex sVertex = new ItSVertex { X = contourPoint.x, Y = contourPoint.y };
        itShape.sVertexList.Add(sVertex);
      }

      mainOutline.shapeList.Add(itShape);
    }

    /// <summary>
    /// Converts the sorter's steel groups hosted by this part into PXML steel entries. A new
    /// reinforcement data list is created for each part, so data gathered while converting one
    /// part's groups is not shared with another part.
    /// </summary>
    IEnumerable<ItSteel> GetSteelElements(ReinfSorter reinfSorter, RevitElement<Part> part, ShellType shellType, ItGeMatrix3d matWcsToPalette)
    {
      ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
      ItDebug.assert(part != null, "part can not be null");
      if (reinfSorter == null || part == null)
      {
        return null;
      }
      
      List<ItSteel> itSteels = new List<ItSteel>();

      IEnumerable<IGrouping<SteelGroup, SteelGroupElement>> steelGroups =
        reinfSorter.GetSteelGroups().Where(group => group.Key.HostPart.Id == part.Id);

      ICollection<ExportReinfData> exportReinfDataList = new List<ExportReinfData>();
      foreach (var steelGroup in steelGroups)
      {
        var itSteel = steelGroup.Key.ToPXML(exportReinfDataList, shellType, matWcsToPalette);

        itSteels.Add(itSteel);
      }

      return itSteels;
    }

    /// <summary>
    /// Applies the origin transform to every outline and steel entry of every slab in the product;
    /// the project coordinates are not touched here, because the start point was already moved in
    /// ExportImpl.
    /// </summary>
    void MoveToOrigin(ItProduct product, AssemblyInstance assembly, ItGeMatrix3d matMovetoOrigin)
    {
      ItDebug.assert(product != null, "product can not be null");
      ItDebug.assert(assembly != null, "assembly can not be null");
      ItDebug.assert(matMovetoOrigin != null, "matMovetoOrigin can not be null");
      if (product == null || assembly == null || matMovetoOrigin == null)
      {
        return;
      }
      
      foreach (ItSlab slab in product.slabList)
      {
        foreach (ItOutline outline in slab.outlineList)
        {
          outline.TranslateBy(matMovetoOrigin);
        }

        foreach (ItSteel steel in slab.steelList)
        {
          steel.TranslateBy(matMovetoOrigin);
        }
      }
    }
  }
  #endregion
}
