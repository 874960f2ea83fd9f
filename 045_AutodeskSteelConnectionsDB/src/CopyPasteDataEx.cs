using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.CADAccess;
using CADDb = Autodesk.AutoCAD.DatabaseServices.Database;
using HostApplicationServices = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices;
using Database = Autodesk.AdvanceSteel.CADLink.Database.Database;
using AsDocument = Autodesk.AdvanceSteel.DocumentManagement.Document;
using AtomicElement = Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Document = Autodesk.Revit.DB.Document;
using Material = Autodesk.Revit.DB.Material;

namespace Autodesk.SteelConnectionsDB
{
	class CopyPasteDataEx
	{
		public PasteDbUtl PasteUtil { get; set; }
		private CADDb _copyDb;
		public CADDb CopyDb 
		{
			get { return _copyDb; }
			set { _copyDb = value; }
		}

		/// <summary>
		/// Key: unique id of the element in the source document 
		/// Value: Revit handle of source element 
		/// </summary>
		Dictionary<ElementId, Guid> _rvtOrigId2OrigUid = new Dictionary<ElementId, Guid>();

		/// <summary>
		/// Key: unique id of the material in the source document 
		/// Value: Revit handle of source material 
		/// </summary>
		Dictionary<ElementId, string> _rvtOrigMatId2OrigUniqueId = new Dictionary<ElementId, string>();

		/// <summary>
		/// Key: original Revit handle 
		/// Value: pasted Revit handle
		/// </summary>
		Dictionary<ElementId, ElementId> _origRevitId2PastedRevitId = new Dictionary<ElementId, ElementId>();

		/// <summary>
		/// Key: original Revit material id 
		/// Value: pasted Revit material id
		/// </summary>
		Dictionary<ElementId, ElementId> _origRevitMatId2PastedRevitMatId = new Dictionary<ElementId, ElementId>();


		/// <summary>
		/// Key: copy handle of a dependent element
		/// Value: paste handle of the dependent element
		/// </summary>
		Dictionary<Guid, Guid> _copy2TargetMap = new Dictionary<Guid, Guid>();
		internal Dictionary<Guid, Guid> CopyPasteUidsMap
		{
			get
			{
				return _copy2TargetMap;
			}
		}

		public void RegisterPastedElement(ElementId originalId, ElementId pastedId)
		{
			// A later registration for the same original id overwrites the earlier one.
			_origRevitId2PastedRevitId[originalId] = pastedId;
		}
		public void RegisterPastedMaterial(ElementId originalId, ElementId pastedId)
		{
			_origRevitMatId2PastedRevitMatId[originalId] = pastedId;
		}

		/// <summary>
		/// This is called during the Copy operation. The map is used after the Paste operation 
		/// to register the source unique Id (in the source model) for the source Revit Rvt id (in the source document).
		/// </summary>
		/// <param name="sourceDoc"></param>
		/// <param name="copiedElems"></param>
		public void InitOrigId2OrigHandle(Document sourceDoc, IList<ElementId> copiedElems)
		{
			SteelAttDocument doc = SteelModelManager.Instance.GetAttachments(sourceDoc);
			if (doc != null)
			{
				// Maps are filled once per Copy; a leftover entry would mix ids from an earlier
				// clipboard.
				SCAssert.Assert(_rvtOrigId2OrigUid.Count() == 0, "_rvtOrigId2OrigHandle map should be empty!");
                foreach (var copiedElemId in copiedElems)
                {
                    // Keys are Revit ids in the source document; values are the external unique
                    // ids later used as copy-side keys of CopyPasteUidsMap.
                    _rvtOrigId2OrigUid[copiedElemId] = doc.RevitLink.GetExtUniqueId(copiedElemId);
                }
			}
		}
		/// <summary>
		/// This is called during the Copy operation. The map is used after the Paste operation 
		/// to register the source unique Id (in the source model) for the source Revit Material rvt id (in the source document).
		/// </summary>
		/// <param name="sourceDoc"></param>
		/// <param name="copiedElems"></param>
		public void InitOrigMatId2OrigUniqueId(Document sourceDoc, IList<ElementId> copiedElems)
		{
			SteelAttDocument doc = SteelModelManager.Instance.GetAttachments(sourceDoc);
			if (doc != null)
			{
				SCAssert.Assert(_rvtOrigMatId2OrigUniqueId.Count() == 0, "_rvtOrigMatId2OrigUniqueId map should be empty!");
				foreach (var copiedElemId in copiedElems)
				{
					var rvtElem = sourceDoc.GetElement(copiedElemId);
					if (rvtElem != null)
					{
						// Keeps the Revit UniqueId string, which pasted steel elements store as
						// their material reference.
						_rvtOrigMatId2OrigUniqueId[copiedElemId] = rvtElem.UniqueId;
					}
				}
			}
		}

        public void InitCopyHandle2PasteHandle(IdMappingEventArgs args)
		{
            // Copied so later Clear calls do not alter the event's own mapping.
            _copy2TargetMap = new Dictionary<Guid, Guid>(args.UidMapping);
		}

		public List<ElementId> GetPastedElemIds()
		{
			return _origRevitId2PastedRevitId.Values.ToList();
		}
		internal void DeregisterDatabase()
		{
			if (null == _copyDb)
				return;
			using (AsDocument doc = DocumentManager.GetCurrentDocument())
			{
				SCAssert.Assert(null != doc, "Invalid document!");
				OpenDatabase oldWorkingDB = doc.CurrentDatabase;
				bool bSuccess = false;
				try
				{
					// The clipboard database must be the working database so that
					// GetCurrentDatabase returns its Advance Steel counterpart, which is then
					// matched among the document's open databases by internal pointer.
					HostApplicationServices.WorkingDatabase = _copyDb;

					Database db = DocumentManager.GetCurrentDatabase();
					SCAssert.Assert(null != db, "Invalid clipboard!");
					OpenDatabase oDb = null;
					foreach (OpenDatabase openDatabase in doc.Databases)
					{
						if ((null != openDatabase) && (null != openDatabase.CADDatabase) && (openDatabase.CADDatabase.Internal == db.Internal))
						{
							oDb = openDatabase;
							break;
						}
					}
					if (null != oDb)
					{
						DocumentManager.DestroyDatabase(oDb.CADDatabase);
						bSuccess = true;
					}
					// Returning from try still runs finally, which asserts success and restores
					// the document's previous current database.
					return;
				}
				catch (Exception)
				{
					bSuccess = false;
				}
				finally
				{
					SCAssert.Assert(bSuccess, "Cannot deregister temporary clipboard database !");
					doc.CurrentDatabase = oldWorkingDB;
				}
			}
		}

		public void OnRemoveCutting()
		{
			if (_copyDb != null)
			{
				using (AsDocument doc = DocumentManager.GetCurrentDocument())
				{
					if (doc != null)
					{
						OpenDatabase oldWorkingDB = doc.CurrentDatabase;
						try
						{
							// Same working-database switch as in DeregisterDatabase, so the
							// Advance Steel database found below belongs to the cut clipboard.
							HostApplicationServices.WorkingDatabase = _copyDb;
							Database db = DocumentManager.GetCurrentDatabase();
							if (null != db)
							{
								// Cut command only closes the opened Database but leaves it as Current opened Database
								// while un-registering the AutoCAD database we must close the advance steel database.
								db.CloseInput(true);
								DocumentManager.DestroyDatabase(db);
							}
						}
						catch (Exception ex)
						{
							SCAssert.Assert(false, ex);
						}
						finally
						{
							if (null != oldWorkingDB)
								doc.CurrentDatabase = oldWorkingDB;
						}
					}
				}
			}
			// Copy-side maps are cleared even when no clipboard database exists, so the next Copy
			// starts with the empty maps its asserts expect.
			_rvtOrigId2OrigUid.Clear();
			_rvtOrigMatId2OrigUniqueId.Clear();
			if (_copyDb != null)
			{
				// The AutoCAD clipboard database is disposed only after its Advance Steel database
				// has been destroyed above.
				_copyDb.Dispose();
				_copyDb = null;
			}
		}



		public void RemapExtObjectIdForPastedElem(Document targetDoc)
		{
			SteelAttDocument targetModel = SteelModelManager.Instance.GetAttachments(targetDoc);
			if (targetModel != null)
			{
				#region map materials - create map from orig unique id to pasted unique id
				// The material remap only runs when Copy recorded at least one material; with no
				// recorded materials, pasted elements keep their material ids unchanged.
				if (_rvtOrigMatId2OrigUniqueId.Count > 0)
				{
					Dictionary<string, string> origUid2PastedUid = new Dictionary<string, string>();
                    foreach (var id in _origRevitMatId2PastedRevitMatId)
                    {
                        if (_rvtOrigMatId2OrigUniqueId.ContainsKey(id.Key))
                        {
                            if (targetDoc.GetElement(id.Value) is Material pMat)
							{
								SteelElementProperties.RegisterMaterial(targetDoc, id.Value, pMat.UniqueId);
								var sourceUniqueId = _rvtOrigMatId2OrigUniqueId[id.Key];
								origUid2PastedUid.Add(sourceUniqueId, pMat.UniqueId);
							}
							else SCAssert.Assert(false, "Material lost during copy/paste!");
                        }
                    }
                    foreach (var copyPasteIds in _copy2TargetMap)
					{
                        // Each pasted element still carries its source material unique id; look it
                        // up in the source-to-pasted material map and rewrite only when the pasted
                        // id differs.
                        Guid pasteId = copyPasteIds.Value;
						AtomicElement pastedElem = SteelModelManager.Instance.GetASObject(targetDoc, pasteId) as AtomicElement;
						if (pastedElem != null)
						{
                            var origUniqueId = pastedElem.Material;
							if (origUid2PastedUid.ContainsKey(origUniqueId))
							{
								var infoMat = origUid2PastedUid[origUniqueId];
								if (infoMat != origUniqueId)
								{
									pastedElem.Material = infoMat;
								}
							}
							else
							{
                                // A material id missing from the map may already name a material
                                // in the target document, for example when pasting within the same
                                // model. It is registered if needed and mapped to itself, so later
                                // elements using it skip this lookup.
                                if (targetDoc.GetElement(origUniqueId) is Material pMat)
								{
									var materialOrigInfo = SteelElementProperties.GetRevitMaterialId(targetDoc, origUniqueId);
									if (materialOrigInfo == ElementId.InvalidElementId)
									{
										SteelElementProperties.RegisterMaterial(targetDoc, pMat.Id, pMat.UniqueId);
									}
									origUid2PastedUid.Add(origUniqueId, origUniqueId);
								}
							}
						}
					}
				}
				#endregion
				#region Map the unique ids
				foreach (var o2p in _origRevitId2PastedRevitId)
				{
					Guid sourceUniqueId;
					// TryGetValue leaves Guid.Empty when the element was not recorded during Copy,
					// so such elements are skipped rather than remapped.
					_rvtOrigId2OrigUid.TryGetValue(o2p.Key, out sourceUniqueId);
					if (Guid.Empty != sourceUniqueId)
					{
						Guid pastedUniqueId;
						// The source unique id is the copy-side key of the id mapping; a miss
						// means the paste mapping does not cover this copied element.
						if (_copy2TargetMap.TryGetValue(sourceUniqueId, out pastedUniqueId))
						{
							Element pastedRvtId = targetDoc.GetElement(o2p.Value);
							if (pastedRvtId != null)
							{
								SteelElementProperties elemInfo = SteelElementProperties.GetSteelElementProperties(pastedRvtId);
								if (elemInfo != null)
								{
									// Register the pasted UID for the Revit id
									elemInfo.UniqueID = pastedUniqueId;
									// Update the external unique ids for the newly pasted model if needed
									elemInfo.UpdateExternalUniqueIdsAfterPaste(_copy2TargetMap);
								}
                            }
                            else SCAssert.Assert(null != pastedRvtId, "Cannot open the pasted Revit element !");
                        }
						else SCAssert.Assert(false, "Could not find a corresponding paste id for the input copy id !");
					}
				}
				#endregion
			}
		}

		public void AfterReplaceDummyParents(Document targetDoc)
		{
			if (PasteUtil != null)
			{
				try
				{
					PasteUtil.AfterReplaceDummyParents(targetDoc);
					// Paste-side maps are released only after dummy parents are replaced
					// successfully; on exception they stay filled.
					ClosePasteDbUtil(targetDoc);

				}
				catch (Exception e)
				{
					SCAssert.Assert(false, "Replace Dummy Parent error: " + e.Message);
				}
			}
		}

		/// <summary>
		/// Clears only paste-side state; copy-side maps and the clipboard database are released by
		/// OnRemoveCutting.
		/// </summary>
		public void ClosePasteDbUtil(Document targetDoc)
		{
			PasteUtil = null;
			_origRevitId2PastedRevitId.Clear();
			_origRevitMatId2PastedRevitMatId.Clear();
			_copy2TargetMap.Clear();
		}
	}
}
