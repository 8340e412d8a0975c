using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;

namespace ObroRio.EasyAccess.Common.Services.Changes
{
    /// <summary>
    /// Обработчик типа измнения работы
    /// </summary>
    public class ChangeHandler<T> : IChangeHandler where T : class
    {
        /// <summary>
        /// Property paths are dotted, e.g. "A.B.C" splits into three names walked one object at a
        /// time.
        /// </summary>
        private static readonly char[] Separator = new[] { '.' };
        /// <summary>
        /// Public instance properties of each type are read once and then looked up by name; a type
        /// with duplicate property names (hiding through new) would make ToDictionary throw.
        /// </summary>
        private static readonly LazyCache<Type, Dictionary<string, PropertyInfo>> ReflectionCache =
            new LazyCache<Type, Dictionary<string, PropertyInfo>>(
                    t =>
                        t.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                            .ToDictionary(p => p.Name, p => p));

        private readonly string propertyName;

        private readonly ChangeType changeType;
        private readonly Func<IJobModification, AffectedEntities> affectedEntities;
        private readonly Func<EntityChange, AffectedEntities> revertAffectedEntities;
        private readonly Func<int, object> getEntity;
        private readonly Func<string, object> convertValue;
        private readonly Action<object, object, object, IEntityChangeInfo> revertChange;

        /// <summary>
        /// Тип сущностей
        /// </summary>
        public ChangeType ChangeType { get { return changeType; } }

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="propertyName">Измененное свойство</param>
        /// <param name="changeType">Тип измнения</param>
        /// <param name="affectedEntities">Функиця, возвращающая в открытой работе изменения по сущностям</param>
        /// <param name="revertAffectedEntities">Функиця, возвращающая в откатываемой работе изменения по сущностям</param>
        /// <param name="getEntity">Функция, возвращающая параметры сущности по идентификатору сущности</param>
        /// <param name="convertValue">Функция, конвертирующая значение измнения в используемый тип</param>
        /// <param name="revertChange">Действие по откату измнения</param>
        public ChangeHandler(string propertyName, ChangeType changeType,
            Func<IJobModification, AffectedEntities> affectedEntities, Func<EntityChange, AffectedEntities> revertAffectedEntities,
            Func<int, object> getEntity = null, Func<string, object> convertValue = null, Action<object, object, object, IEntityChangeInfo> revertChange = null)
        {
            // getEntity and convertValue are optional in the signature but still required here;
            // only revertChange may be null.
            if (affectedEntities == null)
                throw new ArgumentNullException("affectedEntities");

            if (revertAffectedEntities == null)
                throw new ArgumentNullException("revertAffectedEntities");

            if (getEntity == null)
                throw new ArgumentNullException("getEntity");
            
            if (convertValue == null)
                throw new ArgumentNullException("convertValue");

            this.propertyName = propertyName;
            this.changeType = changeType;
            this.affectedEntities = affectedEntities;
            this.revertAffectedEntities = revertAffectedEntities;
            this.getEntity = getEntity;
            this.convertValue = convertValue;
            this.revertChange = revertChange;
        }

        /// <summary>
        /// Функция, возвращающая в открытой работе изменения по сущностям
        /// </summary>
        /// <param name="modification">Оригинальное изменения</param>
        /// <returns>Измененные сущности работы</returns>
        public AffectedEntities GetAffectedEntities(IJobModification modification)
        {
            return affectedEntities(modification);
        }

        /// <summary>
        /// Функция, возвращающая в откатываемой работе изменения по сущностям
        /// </summary>
        /// <param name="modification">Изменения откатываемой работы</param>
        /// <returns>Измененные сущности работы</returns>
        public AffectedEntities GetRevertAffectedEntities(EntityChange modification)
        {
            return revertAffectedEntities(modification);
        }

        /// <summary>
        /// Функция, возвращающая сущность по идентификатору
        /// </summary>
        /// <param name="entityId">Идентификатор сущности</param>
        /// <returns>Сущность</returns>
        public object GetEntity(int entityId)
        {
            return getEntity(entityId);
        }

        /// <summary>
        /// Фунция, конвертирующая значение измнения в используемый тип
        /// </summary>
        /// <param name="value">Строковое значение</param>
        /// <returns>Конвертированное значение</returns>
        public object ConvertValue(string value)
        {
            return convertValue(value);
        }

        /// <summary>
        /// Действие по откату измнения
        /// </summary>
        /// <param name="entity">Откатываемая сущность</param>
        /// <param name="originalValue">Откатываемое значение</param>
        /// <param name="newValue">Значение в работе</param>
        /// <param name="entityChangeInfo">Общая информация об измнении</param>
        public void RevertChange(object entity, object originalValue, object newValue, IEntityChangeInfo entityChangeInfo)
        {
            // Without a custom revert action the original value is written back by reflection
            // through the property path.
            if (revertChange == null)
            {
                // The default path only works on instances of T, since the first path segment is
                // looked up on T's properties.
                if (entity as T == null) throw new InvalidCastException();
                SetValue(entity, originalValue);
            }
            else
            {
                revertChange(entity, originalValue, newValue, entityChangeInfo);
            }
        }

        /// <summary>
        /// Установка значения на поля объекта
        /// </summary>
        private void SetValue(object entity, object value)
        {
            var type = typeof (T);
            var pMap = ReflectionCache[type];
            // propertyName must not be null, or Split throws here on the first revert.
            var propArray = this.propertyName.Split(Separator);
            PropertyInfo p;
            // An unknown first segment is skipped silently, so a wrong path leaves the entity
            // unchanged without an error.
            if (pMap.TryGetValue(propArray[0], out p))
            {
                if (propArray.Length > 1)
                {
                   // Intermediate objects are modified in place; if a segment returns a value
                   // type, the change lands on a boxed copy and is lost.
                   UpdateProperty(1, propArray, p.GetValue(entity, null), value);
                }
                else
                {
                    p.SetValue(entity, value, null);
                }
            }
        }

        /// <summary>
        /// Установка значения на поля любого объекта
        /// </summary>
        private void UpdateProperty(int index, string[] propArray, object subObject, object value)
        {
            // The runtime type of each intermediate object is used, so properties declared only on
            // a subclass can still be reached; a null intermediate value throws here.
            var type = subObject.GetType();
            var pMap = ReflectionCache[type];
            PropertyInfo p;
            if (pMap.TryGetValue(propArray[index], out p))
            {
                // Recursion continues until the last segment, which is the one that receives the
                // value.
                if (propArray.Length > (index + 1))
                {
                    UpdateProperty(index + 1, propArray, p.GetValue(subObject, null), value);
                }
                else
                {
                    p.SetValue(subObject, value, null);
                }
            }
        }
    }
}
