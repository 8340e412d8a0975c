using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
	/// <summary>
	/// Implements dto change tracking functionality
	/// </summary>
	public class DtoChangeTracker : ViewModelBase, IDtoChangeTracker
	{
		/// <summary>
		/// Dictionary of changed properties
		/// </summary>
		public IDictionary<string, object> ChangedProperties { get { return changedProperties; } }

		/// <summary>
		/// Tracks the dto changes
		/// </summary>
		/// <param name="changedProperty">Changed properties property</param>
		public void TrackPropertyChanged( Expression<Func<object>> changedProperty )
		{
			string propName = GetPropertyName( changedProperty );
			// The expression is compiled and run to capture the value at call time. Later changes
			// are seen only when tracked again.
			object propValue = changedProperty.Compile().Invoke();

			// The last value wins per property name, so the dictionary holds the latest values,
			// not the originals.
			if ( !changedProperties.ContainsKey( propName ) )
			{
				changedProperties.Add( propName, propValue );
			}
			else
			{
				changedProperties[ propName ] = propValue;
			}
		}

		/// <summary>
		/// Cancels all tracked changes
		/// </summary>
		public void CancelEdit()
		{
			// Only forgets tracked values and restores nothing on any dto.
			changedProperties.Clear();
		}

		private readonly Dictionary<string, object> changedProperties = new Dictionary<string, object>();
	}
}
