using System;
using ObroRio.EasyAccess.Data.Model.Extensions;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	/// <summary>
	/// Stored as columns of the owning row, not as its own table.
	/// </summary>
	[ComplexType]
	public class ActivableDate
	{
		/// <summary>
		/// Gets or sets named Date.
		/// </summary>
		public DateTime? Date { get; set; }

		/// <summary>
		/// Gets or sets named IsActive.
		/// </summary>
		public bool? IsActive { get; set; }
	}

}
