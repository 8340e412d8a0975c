using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Common.Services.Changes
{
    /// <summary>
    /// Общая информация об изменении сущности активной работы
    /// </summary>
    public class EntityChangeInfo : IEntityChangeInfo
    {
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="entityChange">Изменение</param>
        public EntityChangeInfo(IChange entityChange)
        {
            // Only the two values are copied, so this object stays readable after the change it
            // was built from is discarded or reused.
            OriginalValue = entityChange.OriginalValue;
            NewValue = entityChange.NewValue;
        }

        /// <summary>
        /// Исходное значение
        /// </summary>
        public string OriginalValue { get; private set; }

        /// <summary>
        /// Новое значение
        /// </summary>
        public string NewValue { get; private set; }
    }
}
