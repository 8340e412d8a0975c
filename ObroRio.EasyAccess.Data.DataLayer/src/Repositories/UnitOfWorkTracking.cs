namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
	/// <summary>
	/// Used to enable or disable change tracking in the related unit of work.
	/// </summary>
	public class UnitOfWorkTracking
	{
		#region Private Fields

		/// <summary>
		/// The field stores NoTracking, not tracking, despite its name.
		/// </summary>
		private bool tracking;

		#endregion Privat Fields


		#region Properties

		/// <summary>
		/// If true the Unit of Work does suspend change 
		/// tracking. For people knowing Entity Framework this means
		/// the query is executed using AsNoTracking extenstion method.
		/// This is very similar to and EF MergeOption.NoTracking which could be applied to an EF ObjectQuery.
		/// </summary>
		public bool NoTracking
		{
			get { return tracking; }
			set { tracking = value; }
		}


		#endregion Properties

		/// <summary>
		/// Initializes a new instance of the UnitOfWorkTracking class
		/// </summary>
		public UnitOfWorkTracking()
		{
			// Change tracking is off by default. Queries return entities that are not tracked
			// until NoTracking is set to false.
			NoTracking = true;
		}


	}
}
