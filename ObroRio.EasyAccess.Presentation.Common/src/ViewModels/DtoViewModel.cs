using GalaSoft.MvvmLight;
using System;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
	/// <summary>
	/// View model represents only single DTO item
	/// </summary>
	/// <typeparam name="TDto">Dto type</typeparam>
	public class DtoViewModel<TDto> : ViewModelBase, IDtoViewModel<TDto>
		where TDto : class
	{
		/// <summary>
		/// DTO object Id
		/// </summary>
		public int Id { get; protected set; }

		/// <summary>
		/// Dto item in this view model
		/// </summary>
		public TDto Dto { get; protected set; }

		/// <summary>
		/// Sets Dto item into this view model
		/// </summary>
		/// <param name="newDto">new dto item to set</param>
		public void SetDto( TDto newDto )
		{
			// A null argument is replaced by CreateEmptyEntity, so Dto is never null after this
			// call. The default needs a public parameterless constructor on TDto.
			Dto = newDto ?? CreateEmptyEntity();
			OnSetDto( Dto );
			// An empty property name tells bindings that every property changed, so values set in
			// OnSetDto are refreshed too.
			RaisePropertyChanged( string.Empty );
		}

		/// <summary>
		/// Cleans up view model resources
		/// </summary>
		public sealed override void Cleanup()
		{
			base.Cleanup();
			// Sealed so subclasses hook OnCleanup instead, which runs after the base cleanup.
			OnCleanup();
		}

		/// <summary>
		/// Creates empty dto
		/// </summary>
		/// <returns>Dto of null entity type</returns>
		protected virtual TDto CreateEmptyEntity()
		{
			return Activator.CreateInstance<TDto>();
		}

		/// <summary>
		/// Called when dto item is being set
		/// </summary>
		/// <param name="newDto">new dto item</param>
		protected virtual void OnSetDto( TDto newDto )
		{
		}

		/// <summary>
		/// Called when view model is being cleaned up
		/// </summary>
		protected virtual void OnCleanup()
		{
		}
	}
}
