/*
 * Registers the security screens' view models and views with the Autofac container under string
 * keys, so other code can resolve each screen by name. Entity detail view models go through the
 * shared helper. The change-password and secondary-login pieces are registered as named types
 * exposed through their interfaces. The helper then registers each screen key as a component,
 * passing this module's type.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Security.ViewModels;
using ObroRio.EasyAccess.Presentation.Security.Views;

namespace ObroRio.EasyAccess.Presentation.Security
{
    public class SecurityModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            
            SeaAutofacHelper.RegisterEntityViewModelForService<UserAssignLockingplansViewModel>
                (builder, "UserAssignLockingplansDetail");

            SeaAutofacHelper.RegisterEntityViewModelForService<UserViewModel>
                (builder, "UserDetail");

            // UserViewModel backs two detail keys, so the regular and backstage user detail
            // screens share one view model type.
            SeaAutofacHelper.RegisterEntityViewModelForService<UserViewModel>
                (builder, "UserBackstageDetail");

            // Also registers UserViewModel directly, so every resolve gives a fresh instance
            // rather than a shared one.
            builder.RegisterType<UserViewModel>().InstancePerDependency();

            builder.RegisterType<UserChangePasswordView>().Named<UserChangePasswordView>("UserChangePassword")
                .AsImplementedInterfaces();

            builder.RegisterType<UserRoleViewModel>().Named<UserRoleViewModel>("UserChangePassword")
               .AsImplementedInterfaces();
              
            builder.RegisterType<SecondaryLoginViewModel>().Named<SecondaryLoginViewModel>("SecondaryLoginWindow")
                .AsImplementedInterfaces();

            builder.RegisterType<SecondaryLoginWindowView>().Named<SecondaryLoginWindowView>("SecondaryLoginWindow")
                .AsImplementedInterfaces();

            // There is one call per screen key, all with this module's type and the same false
            // flag. Four of the eight keys also appear in the registrations above.
            SeaAutofacHelper.RegisterSeaComponent(builder, "UserBackstageDetail", typeof(SecurityModule), false);
            SeaAutofacHelper.RegisterSeaComponent(builder, "UserDetail", typeof(SecurityModule), false);
            SeaAutofacHelper.RegisterSeaComponent(builder, "UserRole", typeof(SecurityModule), false);
            SeaAutofacHelper.RegisterSeaComponent(builder, "UserBackstage", typeof(SecurityModule), false);
            SeaAutofacHelper.RegisterSeaComponent(builder, "UsersGrid", typeof(SecurityModule), false);
            SeaAutofacHelper.RegisterSeaComponent(builder, "UserAssignLockingplansDetail", typeof(SecurityModule), false);
            SeaAutofacHelper.RegisterSeaComponent(builder, "UserChangePassword", typeof (SecurityModule), false);
            SeaAutofacHelper.RegisterSeaComponent(builder, "SecondaryLogin", typeof(SecurityModule), false);
        }
    }
}
