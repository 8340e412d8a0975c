/*
 * Tree node within a locking plan: each node has a name and an optional parent of the same type,
 * and a node whose ParentId is null is a root. Entry points are placed in the tree through their
 * HierarchyId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Localization;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class Hierarchy : EntityBase, IEntityWithLockingPlan<int>
    {
        [LocalizedMaxLength(50,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames))]
        [Serializer("Name", 0)]
        public string Name { get; set; }

        /// <summary>
        /// Adds PassThrough to SkipIfEmpty, unlike the serialized ids on EntryPoint, which use only
        /// SkipIfEmpty.
        /// </summary>
        [Serializer("ParentId", 1, SerializerType.SkipIfEmpty | SerializerType.PassThrough)]
        public int? ParentId { get; set; }
        [ForeignKey("ParentId")]
        public Hierarchy Parent { get; set; }
        
        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }
    }
}
