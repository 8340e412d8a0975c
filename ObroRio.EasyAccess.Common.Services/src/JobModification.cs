/*
 * Base for a change to an entity, holding its type, id, a path and the original and new values.
 * Type, id and path are fixed at construction, while NewValue stays publicly settable and
 * OriginalValue only by subclasses.
 */
using System;

namespace ObroRio.EasyAccess.Common.Services
{
	public abstract class JobModification : IJobModification
	{
		protected JobModification(ModifiedEntityType modifiedEntityType, Int32 modificationEntityId, string path, Object originalValue, Object newValue)
		{
			this.ModifiedEntityType = modifiedEntityType;
			this.ModificationEntityId = modificationEntityId;
			this.Path = path;
			this.OriginalValue = originalValue;
			this.NewValue = newValue;
		}

		public string Path { get; private set; }
		public Int32 ModificationEntityId { get; private set; }
		public ModifiedEntityType ModifiedEntityType { get; private set; }

		public Object OriginalValue { get; protected set; }
		public Object NewValue { get; set; }

		/// <summary>
		/// Object.Equals treats two nulls as equal and otherwise calls the original value's Equals,
		/// so boxed numbers compare by value.
		/// </summary>
		public virtual Boolean IsModified
		{
			get { return !Object.Equals(this.OriginalValue, this.NewValue); }
		}
	}
}
