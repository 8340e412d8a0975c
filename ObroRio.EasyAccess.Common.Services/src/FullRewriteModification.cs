/*
 * A job modification that always reports itself as modified, carrying only an entity type and id
 * with an empty path and empty original and new values.
 */
using System;
using ObroRio.EasyAccess.Common.Core;

namespace ObroRio.EasyAccess.Common.Services
{
	public class FullRewriteModification : JobModification
	{
		public FullRewriteModification(ModifiedEntityType modifiedEntityType, Int32 modificationEntityId)
			: base(modifiedEntityType, modificationEntityId, string.Empty, String.Empty, String.Empty)
		{
		}

		public override bool IsModified
		{
			get { return true; }
		}
	}
}
