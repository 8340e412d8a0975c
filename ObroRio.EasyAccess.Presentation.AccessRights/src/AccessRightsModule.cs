#region Using Directives

using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

#endregion

namespace ObroRio.EasyAccess.Presentation.AccessRights
{
  /// <summary>
  ///   Provides module implementations facilitating showing access rights to media and electronic components in a list and
  ///   grid view.
  /// </summary>
  public class AccessRightsModule : Module
  {
    /// <summary>
    ///   Updates the IoC container builder.
    /// </summary>
    /// <param name="builder">The IoC container builder.</param>
    protected override void Load(ContainerBuilder builder)
    {
      // Keeps whatever the Autofac base module registers before the access-rights grid component
      // is added.
      base.Load(builder);

      // Registers the component under the name "AccessRightsGrid", using this module's type.
      SeaAutofacHelper.RegisterSeaComponent(builder, "AccessRightsGrid", GetType(), false);
    }
  }
}
