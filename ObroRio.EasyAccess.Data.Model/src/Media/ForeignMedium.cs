using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Localization;
using System.ComponentModel.DataAnnotations;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	/// <summary>
	/// Medium from another system; its fields are carried through export unchanged.
	/// </summary>
	public class ForeignMedium : Medium, IForeignMedium
	{
		/// <summary>
		/// Gets or sets named ForeignGroup. This is a pass through property.
		/// </summary>
		[Serializer("ForeignGroup", 1000, SerializerType.PassThrough)]
		public string ForeignGroup { get; set; }

		/// <summary>
		/// Gets or sets named ForeignMediumCode. This is a pass through property.
		/// </summary>
		[Serializer("ForeignMediumCode", 1001, SerializerType.PassThrough)]
		public string ForeignMediumCode { get; set; }

		/// <summary>
		/// Gets or sets named ForeignDesignationCode. This is a pass through property.
		/// </summary>
		[Serializer("ForeignDesignationCode", 1002, SerializerType.PassThrough)]
		public string ForeignDesignationCode { get; set; }

		/// <summary>
		/// Gets or sets named ForeignDesignationGroup. This is a pass through property.
		/// </summary>
		[Serializer("ForeignDesignationGroup", 1003, SerializerType.PassThrough)]
		public string ForeignDesignationName { get; set; }

		/// <summary>
		/// Gets or sets named ForeignMediumKind. This is a pass through property.
		/// </summary>
		[Serializer("ForeignMediumKind", 1004, SerializerType.PassThrough)]
		public string ForeignMediumKind { get; set; }

		/// <summary>
		/// Gets or sets named ForeignMediumType. This is a pass through property.
		/// </summary>
		[Serializer("ForeignMediumType", 1005, SerializerType.PassThrough)]
		public string ForeignMediumType { get; set; }

		/// <summary>
		/// Gets or sets named ForeignMultiApplication. This is a pass through property.
		/// </summary>
		[Serializer("ForeignMultiApplication", 1006, SerializerType.PassThrough)]
		public string ForeignMultiApplication { get; set; }

		/// <summary>
		/// Gets or sets named ForeignPhilosophy. This is a pass through property.
		/// </summary>
		[Serializer("ForeignPhilosophy", 1007, SerializerType.PassThrough)]
		public string ForeignPhilosophy { get; set; }

		/// <summary>
		/// Gets or sets named ForeignMechanicalNumber. This is a pass through property.
		/// </summary>
		[Serializer("ForeignMechanicalNumber", 1008, SerializerType.PassThrough)]
		public string ForeignMechanicalNumber { get; set; }

		/// <summary>
		/// Gets or sets named ForeignKeyType. This is a pass through property.
		/// </summary>
		[Serializer("ForeignKeyType", 1009, SerializerType.PassThrough)]
		public string ForeignKeyType { get; set; }

		/// <summary>
		/// Gets or sets named ForeignSegmentSize. This is a pass through property.
		/// </summary>
		[Serializer("ForeignSegmentSize", 1010, SerializerType.PassThrough)]
		public string ForeignSegmentSize { get; set; }

		/// <summary>
		/// Gets or sets named ForeignOrderNumber. This is a pass through property.
		/// </summary>
		[Serializer("ForeignOrderNumber", 1011, SerializerType.PassThrough)]
		public int OrderNumber { get; set; }
	}
}
