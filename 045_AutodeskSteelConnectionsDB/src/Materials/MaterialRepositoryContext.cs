using ASDataObjects.AstorBase;
using ASRepository;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using System.Linq;
using System.Collections.Generic;
using Material = ASDataObjects.AstorBase.Material;

namespace Autodesk.SteelConnectionsDB.Materials
{
    /// <summary>
    /// This has to be handled and used carefully as this is a Revit Material database.
    /// Should be used in Debug from a live Revit Advance Steel.
    /// No Insertions in the databasse...
    /// </summary>
    class MaterialRepositoryContext : IDatabaseContextManager
    {
        /// <summary>
        /// Protected (private) constructor for singleton pattern
        /// </summary>
        private MaterialRepositoryContext()
        {
        }

        /// <summary>
        /// Static intance for singleton pattern
        /// </summary>
        private static MaterialRepositoryContext instance;

        /// <summary>
        /// Public member to acces the singleton instance
        /// </summary>
        public static MaterialRepositoryContext Instance
        {
            // The singleton is created on first access and kept for the process.
            get
            {
                if (instance == null)
                {
                    instance = new MaterialRepositoryContext();
                }

                return instance;
            }
        }

        /// <summary>
        /// There is no repository context; this always returns null.
        /// </summary>
        public IRepositoryContext GetContext<T>(Dictionary<string, string> contextParams) where T : class
        {
            return null;
        }

        /// <summary>
        /// Holds the instance for the current material repository instance.
        /// </summary>
        private MaterialRepositoryAdapter _materialRepository;

        /// <summary>
        /// This returns the repository built by BuildRepository when one exists. Otherwise each
        /// call gets a new adapter with its own empty cache, and that adapter is not kept. Any type
        /// other than Material gives null.
        /// </summary>
        public IRepository<T> GetRepository<T>() where T : class
        {
            IRepository<T> rep = null;
            if (typeof(T) == typeof(Material))
            {
                if (this._materialRepository != null)
                {
                    rep = _materialRepository as IRepository<T>;
                }
                else
                {
                    rep = new MaterialRepositoryAdapter() as IRepository<T>;
                }
            }
            else
            {
                SCAssert.Assert(false, "who wants me and for what?");
            }

            return rep;
        }

        /// <summary>
        /// Builds the repository for a given transaction.
        /// This must follow the Transaction body of the root entity for stability checking. 
        /// (each D and ToD inner transaction must include a Root Entity Tran C-tor and then create a material repository inside.)
        /// </summary>
        public void BuildRepository()
        {
            // A new adapter starts with an empty cache, so materials are read again for each
            // transaction.
            _materialRepository = new MaterialRepositoryAdapter();
        }

        /// <summary>
        /// Distroys the repository instance at the end of a given transaction.
        /// This must follow the Transaction body of the root entity for stability checking.
        /// (root Tran D-tor then destroy the material repository.)
        /// </summary>
        public void DistroyRepository()
        {
            // After this call, GetRepository hands out new, unshared adapters until the next
            // build.
            _materialRepository = null;
        }

        public IDatabase GetDatabase()
        {
            // There is no database behind this context; this returns null.
            SCAssert.Assert(false,"");
            return null;
        }
    }
}
