/*
 * Resolves serializer instances from an Autofac lifetime scope, either by type alone or by type
 * keyed with a Philosophy value; Autofac throws when no matching registration exists.
 */
using System;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers
{
	public class XmlSerializerFactory : IXmlSerializerFactory
	{
		private readonly ILifetimeScope scope;

		public XmlSerializerFactory(ILifetimeScope scope)
		{
			if (scope == null)
				throw new ArgumentNullException("scope");
			this.scope = scope;
		}

		public T Resolve<T>() where T : IEntityXmlSerializer
		{
			return scope.Resolve<T>();
		}

		public T Resolve<T>(Philosophy philosophy) where T : IEntityXmlSerializer
		{
			return scope.ResolveKeyed<T>(philosophy);
		}
	}
}
