using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Data.Model;
using System;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
	/// <summary>
	/// Represents entity view model base class
	/// </summary>
	/// <typeparam name="TEntity">Entity type</typeparam>
	public abstract class EntityViewModel<TEntity> : EntityViewModel, IEntityViewModel<TEntity>
		where TEntity : class, IEntity<int>
	{
		private TEntity entity;

		protected EntityViewModel() : base()
		{
			IsNew = false;
		}

		/// <summary>
		/// Entity id to identify model
		/// </summary>
		public override int Id
		{
			// Returns 0 while no entity is set and after cleanup.
			get { return entity?.Id ?? 0; }
		}

		/// <summary>
		/// Entity in this view model
		/// </summary>
		public TEntity Entity
		{
			get { return entity; }
			protected set { entity = value; }
		}

		/// <summary>
		/// Sets entity into the view model
		/// </summary>
		/// <param name="newEntity">new entity to set</param>
		public void SetEntity( TEntity newEntity )
		{
			// Records whether a real entity was given, because entity itself is never null after
			// this line. CreateEmptyEntity needs a parameterless constructor.
			IsEmpty = newEntity == null;
			entity = newEntity ?? CreateEmptyEntity();
			// The hook runs before the notification so derived state is ready when an empty name
			// refreshes every binding.
			OnSetEntity( entity );

			RaisePropertyChanged( string.Empty );
		}

		/// <summary>
		/// Called end-user when entity has been set
		/// </summary>
		/// <param name="newEntity">new entity</param>
		protected virtual void OnSetEntity( TEntity newEntity )
		{
			//this is intentionally left empty
		}

		/// <summary>
		/// Creates empty entity
		/// </summary>
		/// <returns>Entity of null entity type</returns>
		protected virtual TEntity CreateEmptyEntity()
		{
			return Activator.CreateInstance<TEntity>();
		}

		/// <summary>
		/// Cleans up view model resources
		/// </summary>
		protected override void OnCleanup()
		{
			// Only drops the reference. IsEmpty keeps its value and Id falls back to 0.
			entity = default( TEntity );
		}
	}
}
