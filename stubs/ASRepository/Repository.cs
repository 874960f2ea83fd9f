// Stand-in for the steel engine's data repository library (ASRepository, ASDataObjects): typed
// repositories over the engine's tables, the criteria they select by, the context manager that
// hands them out, and the material record.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ASRepository
{
    public interface IRepositoryContext { }

    public interface IDatabase { }

    public interface IRepository<T> : IDisposable where T : class
    {
        IRepositoryContext Context { get; }
        void Add(T entity);
        void AddRange(IEnumerable<T> entities);
        void Remove(T entity);
        void RemoveRange(IEnumerable<T> entities);
        void SaveChanges();
        T Select(Criteria.ISingleSelectCriteria<T> criteria);
        IQueryable<T> Select(Criteria.ICriteria<T> criteria);
    }

    /// <summary>Hands out the repositories of one kind of data source.</summary>
    public interface IDatabaseContextManager
    {
        IRepositoryContext GetContext<T>(Dictionary<string, string> contextParams) where T : class;
        IRepository<T> GetRepository<T>() where T : class;
        void BuildRepository();
        void DistroyRepository();
        IDatabase GetDatabase();
    }
}

namespace ASRepository.Criteria
{
    /// <summary>Criteria that select any number of records.</summary>
    public interface ICriteria<T> { }

    /// <summary>Criteria that select one record.</summary>
    public interface ISingleSelectCriteria<T> { }

    /// <summary>The records whose property has the given value.</summary>
    public class SelByPropValue<T, TValue> : ICriteria<T>
    {
        public SelByPropValue(object propName, TValue value) { PropName = propName; Value = value; }
        public object PropName { get; }
        public TValue Value { get; }
    }

    /// <summary>The record whose property has the given value.</summary>
    public class SingleSelByPropValue<T, TValue> : ISingleSelectCriteria<T>
    {
        public SingleSelByPropValue(object propName, TValue value) { PropName = propName; Value = value; }
        public object PropName { get; }
        public TValue Value { get; }
    }

    /// <summary>Every record.</summary>
    public class SelectAll<T> : ICriteria<T> { }
}

namespace ASDataObjects.AstorBase
{
    /// <summary>A material record: key and shown name, group (1 metal, 2 other) and mechanical values.</summary>
    public class Material
    {
        public string Key { get; set; } = "";
        public string RunName { get; set; } = "";
        public int Group { get; set; }
        public double Fy { get; set; }
        public double Fu { get; set; }
        public double E { get; set; }
        public double weight { get; set; }
        public string HatchPattern { get; set; } = "";
    }
}
