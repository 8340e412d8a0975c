/*
 * Registers the calendar screens with an Autofac container builder when the module loads: two
 * entity view models keyed by name, and three components that SeaAutofacHelper binds to this
 * module's type.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Calendar.ViewModels;


namespace ObroRio.EasyAccess.Presentation.Calendar
{
    public class CalendarModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // These keys reappear below as component names, so renaming a key on one side alone
            // breaks the match.
            SeaAutofacHelper.RegisterEntityViewModelForService<CalendarViewModel>(builder, "CalendarDetail");
            SeaAutofacHelper.RegisterEntityViewModelForService<CalendarAssignElectronicComponentViewModel>(builder, "CalendarAssignElectronicComponentDetail");

            SeaAutofacHelper.RegisterSeaComponent(builder, "CalendarGrid", typeof(CalendarModule), false);
            SeaAutofacHelper.RegisterSeaComponent(builder, "CalendarDetail", typeof(CalendarModule), false);
            SeaAutofacHelper.RegisterSeaComponent(builder, "CalendarAssignElectronicComponentDetail", typeof(CalendarModule), false);
        }
    }
}
