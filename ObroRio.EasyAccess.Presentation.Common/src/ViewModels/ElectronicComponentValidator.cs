/*
 * Validator for electronic components whose two methods each wrap the given entity in a new
 * ValidationResult, without inspecting the entity or any of its properties.
 */
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;
using System;
using System.Linq.Expressions;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
	/// <summary>
	/// Entity validator for the electronic component
	/// </summary>
	public class ElectronicComponentValidator : IEntityValidator<ElectronicComponent, int>
	{
		/// <summary>
		/// Valides single property
		/// </summary>
		public ValidationResult<ElectronicComponent> ValidateProperty( ElectronicComponent entity, Expression<Func<ElectronicComponent, object>> propertyDescriptor )
		{
			// propertyDescriptor is never read, and a null entity is passed straight to the result
			// unchecked.
			return new ValidationResult<ElectronicComponent>( entity );
		}

		/// <summary>
		/// Whole-entity validation takes the same path as single-property validation and builds its
		/// result from the entity alone.
		/// </summary>
		public ValidationResult<ElectronicComponent> Validate( ElectronicComponent entity )
		{
			return new ValidationResult<ElectronicComponent>( entity );
		}
	}
}
