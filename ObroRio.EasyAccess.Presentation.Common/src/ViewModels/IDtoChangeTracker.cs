using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// Through this tracker the receiver <see cref="ViewModelBase" /> shall note every change of a [DTO/Entity] property.
    /// </summary>
    public interface IDtoChangeTracker 
    {
        /// <summary>
        /// Gets the dictionary of changes, where "key" is the property name and "value" is the old property value.
        /// </summary>
        IDictionary<string, object> ChangedProperties { get; }

        /// <summary>Stores/identifies one changed binding.</summary>
        /// <param name="changedProperty">Changed binding in form "instance => instance.Property".</param>
        void TrackPropertyChanged(Expression<Func<object>> changedProperty);

        /// <summary>Ends edit mode and rollbacks all changes of DTO/Entity to previous values. It does <b>not</b> invoke any changed event.</summary>
        void CancelEdit();
    }
}
