/*
 * Adds a single integer, MechanicalMediaId, tagged with Serializer number 3, to the base medium.
 */
using ObroRio.EasyAccess.Data.Model.Extensions;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class MechanicalMedium : Medium, IMechanicalMedium
	{
		/// <inheritdoc />
		[Serializer("Fortlaufendenummer", 3, SerializerType.PassThrough)]
		public int MechanicalMediaId { get; set; }
	}
}
