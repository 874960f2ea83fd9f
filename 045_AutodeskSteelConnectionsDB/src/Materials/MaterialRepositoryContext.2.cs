/*
 * Lazily created, process-wide singleton that supplies the material repository adapter.
 * BuildRepository creates a shared adapter and DistroyRepository drops it. While no shared adapter
 * exists, GetRepository creates a new one on each call. Only the Material type is served; any
 * other type asserts and gets null, and both the context and the database accessors return null.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq.Expressions;

using ASRepository;
using ASDataObjects.AstorBase;

using Autodesk.SteelConnectionsDB.Materials;
using Autodesk.SteelConnectionsDB.Fittings;

using Autodesk.SteelConnectionsDB.Connections;
using Autodesk.SteelConnectionsDB.ModifierConnections;


namespace Autodesk.SteelConnectionsDB.Materials
{
  internal class MaterialRepositoryContext : IDatabaseContextManager
  {
    private static MaterialRepositoryContext instance = null;
    private MaterialRepositoryAdapter _materialRepository = null;

    private MaterialRepositoryContext()
    {
    }

    public static MaterialRepositoryContext Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new MaterialRepositoryContext();
        }
        return instance;
      }
    }

    #region IRepositoryContext Members

    public IRepositoryContext GetContext<T>(Dictionary<string, string> contextParams) where T : class
    {
      // Returns null for any T and any parameters.
      return null;
    }

    public IRepository<T> GetRepository<T>() where T : class
    {
      IRepository<T> repository = null;

      // This is an exact type match, so a type derived from Material falls into the assert branch.
      if (typeof(T) == typeof(Material))
      {
        if (null != _materialRepository)
        {
          repository = _materialRepository as IRepository<T>;
        }
        else
        {
          // This adapter is not kept, so the material cache it fills is used only by this caller.
          repository = new MaterialRepositoryAdapter() as IRepository<T>;
        }
      }
      else
      {
        SCAssert.Assert(false, "who wants me and for what?");
      }

      return repository;
    }

    public void BuildRepository()
    {
      // Replaces any earlier adapter along with the materials it had already loaded.
      _materialRepository = new MaterialRepositoryAdapter();
    }

    public void DistroyRepository()
    {
      // After this call, GetRepository goes back to creating a new adapter on each call.
      _materialRepository = null;
    }

    public IDatabase GetDatabase()
    {
      //should not be used
      SCAssert.Assert(false, "");
      return null;
    }

    #endregion
  }
}
