/*
 * Adds an optional Hierarchy link to an entity; HierarchyId is a nullable int whatever TKey is.
 */
using System;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Data.Model
{
    public interface IEntityWithHierarchy<TKey> : IEntity<TKey> where TKey : IEquatable<TKey>
    {
        int? HierarchyId { get; set; }
        Hierarchy Hierarchy { get; set; }
    }
}
