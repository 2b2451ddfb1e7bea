/*
 * Generic contract for a set of business objects of one kind, each built on a proxy of type
 * TProxy. The set can be enumerated, saves and deletes take one object or a collection, and
 * searches work through delegates.
 */
using System.Collections;
using System.Collections.Generic;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Provides contextual information enabling queries for business objects.
    /// </summary>
    public interface IObjectSet<TBusiness, TProxy> : IEnumerable<TBusiness>
        where TBusiness : IBusinessObjectProxy<TProxy>
        where TProxy : ICeafObjectProxy
    {
        void Save(TBusiness businessObject);
        void Save(ICollection<TBusiness> businessObjects);
        void Delete(TBusiness businessObject);
        void Delete(ICollection<TBusiness> businessObjects);

        List<TBusiness> ForEach(System.Action<TBusiness> action);
        List<TBusiness> FindAll(System.Predicate<TBusiness> match);
        TBusiness FindFirst(System.Predicate<TBusiness> match);
    }
}
