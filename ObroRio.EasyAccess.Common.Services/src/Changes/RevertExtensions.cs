using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Common.Services.Changes
{
    /// <summary>
    /// Расширения для описания обработчика сущности - работы
    /// </summary>
    public static class RevertExtensions
    {
        /// <summary>
        /// Сравнение изменений, для определения в одной ли группе измнений
        /// </summary>
        /// <param name="change">Изменения из работы</param>
        /// <param name="other">Изменения из откатываемой работы</param>
        /// <returns>Совпадение между собой нескольких изменений сущностей</returns>
        public static bool CompareGroupHash(this EntityChange change, EntityChange other)
        {
            // Two edits count as one group only when type, group id and both values all match; the
            // string comparison is ordinal and case-sensitive, and two nulls are equal.
            if (change.ChangeTypeId == other.ChangeTypeId &&
                change.ChangeGroupId == other.ChangeGroupId &&
                change.NewValue == other.NewValue &&
                change.OriginalValue == other.OriginalValue)
                return true;
            return false;
        }
    }
}
