/*
 * Entity for a named position within a locking plan, carrying an SeaId value and an integer order;
 * position text is limited to 128 characters.
 */
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Localization;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class ConceptPosition : EntityBase, IConceptPosition
    {
        public int SeaId { get; set; }

        [LocalizedMaxLength(128)]
        public string Position { get; set; }

        public int Order { get; set; }

        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }
    }
}
