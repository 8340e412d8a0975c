/*
 * Base contract: every entity exposes an Id whose key type is equatable.
 */
using System;

namespace ObroRio.EasyAccess.Data.Model
{
    public interface IEntity<TKey> where TKey : IEquatable<TKey>
    {
        TKey Id { get; set; }
    }
}
