// Stand-in for the steel engine's CAD link (Autodesk.AdvanceSteel.CADLink.Database): object ids of
// the steel model and the steel database, the engine's view of a drawing database.
using System;
using System.Collections.Generic;

namespace Autodesk.AdvanceSteel.CADLink.Database
{
    /// <summary>An object's id: its handle in the drawing.</summary>
    public class ObjectId
    {
        public ObjectId(string handle) { Handle = handle ?? "0"; }
        public string Handle { get; }
        public long AsOldId() => long.TryParse(Handle, System.Globalization.NumberStyles.HexNumber, null, out long v) ? v : 0;
        public bool IsNull() => AsOldId() == 0;
        public override string ToString() => Handle;

        public static ObjectId kNull => new ObjectId("0");
        public static bool operator ==(ObjectId a, ObjectId b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.AsOldId() == b.AsOldId());
        public static bool operator !=(ObjectId a, ObjectId b) => !(a == b);
        public override bool Equals(object obj) => obj is ObjectId o && this == o;
        public override int GetHashCode() => AsOldId().GetHashCode();
    }

    /// <summary>The steel model's database over a drawing database (Internal).</summary>
    public class Database : IDisposable
    {
        public Database(AutoCAD.DatabaseServices.Database drawing)
        {
            Internal = drawing;
            AutoCAD.DatabaseServices.Database.Inserted += OnInserted;
        }

        public AutoCAD.DatabaseServices.Database Internal { get; private set; }

        /// <summary>Raised when objects were copied into this database, with their old and new unique ids.</summary>
        public event EventHandler<DocumentManagement.IdMappingEventArgs> ObjectsInserted;

        private void OnInserted(object sender, AutoCAD.DatabaseServices.IdMappingArgs args)
        {
            if (args.Target == Internal)
                ObjectsInserted?.Invoke(this, new DocumentManagement.IdMappingEventArgs(args.UidMapping));
        }

        public static Database CreateDatabase(bool buildDefaultDrawing, bool noDocument) => new Database(new AutoCAD.DatabaseServices.Database(buildDefaultDrawing, noDocument));

        public bool Open(string fileName) => Internal.ReadDwgFile(fileName);
        public void Save() => Internal.Save();
        public void SaveAs(string fileName) => Internal.SaveAs(fileName);
        public void CloseInput(bool closeFile) => Internal.CloseInput(closeFile);

        /// <summary>Lets go of the drawing without closing it (it stays with its other owners).</summary>
        public void ReleaseDatabase() => AutoCAD.DatabaseServices.Database.Inserted -= OnInserted;

        public void Dispose()
        {
            AutoCAD.DatabaseServices.Database.Inserted -= OnInserted;
            Internal?.Dispose();
        }
    }

    public class DatabaseException : Exception
    {
        public DatabaseException() { }
        public DatabaseException(string message) : base(message) { }
    }
}
