using System;
using System.IO;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>
    /// Services over the steel models: the changes the engine reports for each model, undo marks
    /// and the current database (Enabler), which objects matter to the host user, and saving a
    /// model to a drawing file.
    /// </summary>
    internal class SteelDwgServices
    {
        private static SteelDwgServices _instance;

        private SteelDwgServices()
        {
            // The engine reports every object added, changed or erased; each goes to the changes of
            // the model whose database holds it.
            Autodesk.AutoCAD.DatabaseServices.Database.ObjectChanged += OnObjectChanged;
        }

        internal static SteelDwgServices Instance => _instance ?? (_instance = new SteelDwgServices());

        internal ChangesFromExt Changes { get; } = new ChangesFromExt();
        internal DwgEnabler Enabler { get; } = new DwgEnabler();

        private void OnObjectChanged(Autodesk.AutoCAD.DatabaseServices.Database db, Autodesk.AutoCAD.DatabaseServices.IDbObject obj, string what)
        {
            var fo = obj as FilerObject;
            SteelAttDocument att = SteelAttDocumentOf(db);
            if (fo == null || att == null || !IsUserRelevantObject(fo))
                return;
            switch (what)
            {
                case "new": Changes.AddNewItem(this, att.ExtModelId, fo.Handle, fo.GetUniqueId()); break;
                case "changed": Changes.AddChangedItem(this, att.ExtModelId, fo.Handle, fo.GetUniqueId()); break;
                case "erased": Changes.AddErasedItem(this, att.ExtModelId, fo.Handle, fo.GetUniqueId()); break;
            }
        }

        /// <summary>The attachment whose steel database is the given drawing.</summary>
        private static SteelAttDocument SteelAttDocumentOf(Autodesk.AutoCAD.DatabaseServices.Database db) => SteelModelManager.Instance.FindByDatabase(db);

        /// <summary>The kinds of steel objects the host user works with (the ones that get host elements).</summary>
        internal static ClassTypeFilter GetFilterForRvtUserRelevantObjects()
        {
            var filter = new ClassTypeFilter();
            filter.AppendAcceptedBaseClass(FilerObject.eObjectType.kBeam);
            filter.AppendAcceptedClass(FilerObject.eObjectType.kPlate);
            filter.AppendAcceptedClass(FilerObject.eObjectType.kBolt);
            filter.AppendAcceptedClass(FilerObject.eObjectType.kWeld);
            filter.AppendAcceptedBaseClass(FilerObject.eObjectType.kAutoConstr);
            filter.AppendAcceptedClass(FilerObject.eObjectType.kExternalConElement);
            return filter;
        }

        internal static bool IsUserRelevantObject(FilerObject obj) => obj != null && GetFilterForRvtUserRelevantObjects().Filter(obj.Type()) != FilerObject.eObjectType.kNone;

        /// <summary>Saves the attached model to a temporary drawing file; disposing the result deletes the file unless it was released.</summary>
        internal static TempDwgFile SafeSaveDwg(SteelAttDocument att)
        {
            string path = Path.Combine(Path.GetTempPath(), att.ExtModelId + ".dwg");
            att.Db.CADDatabase.SaveAs(path);
            return new TempDwgFile(path);
        }

        internal class TempDwgFile : IDisposable
        {
            internal TempDwgFile(string path) { FilePath = path; }
            internal string FilePath { get; private set; }

            /// <summary>The file is no longer this object's to delete (it was moved away).</summary>
            internal void ReleaseFile() => FilePath = null;

            public void Dispose()
            {
                if (FilePath != null && File.Exists(FilePath))
                    File.Delete(FilePath);
                FilePath = null;
            }
        }

        /// <summary>Undo marks on a steel database and the choice of the current one.</summary>
        internal class DwgEnabler
        {
            internal bool MarkUndoStart(Database db) { if (db == null) return false; db.Internal.MarkUndoStart(); return true; }
            internal bool MarkUndoEnd(Database db) { if (db == null) return false; db.Internal.MarkUndoEnd(); return true; }
            internal bool Undo(Database db, int blocks) => db != null && db.Internal.Undo(blocks);

            internal void SetCurrentDatabase(Database db)
            {
                Autodesk.AdvanceSteel.DocumentManagement.Document doc = Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.GetCurrentDocument();
                if (doc != null)
                    doc.CurrentCADDatabase = db;
                else
                    Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = db?.Internal;
            }
        }
    }

    /// <summary>The settings of the steel layer (audit journaling and error messages), off unless set.</summary>
    internal class SteelDwgSettingsManager
    {
        private static SteelDwgSettingsManager _instance;
        internal static SteelDwgSettingsManager Instance => _instance ?? (_instance = new SteelDwgSettingsManager());
        internal bool EnableAudit { get; set; }
        internal bool EnableErrorMessages { get; set; }
    }
}
