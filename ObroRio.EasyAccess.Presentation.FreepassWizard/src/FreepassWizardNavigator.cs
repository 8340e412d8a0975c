/*
 * Builds the Freepass wizard as a graph of six steps, each with a controller resolved by view name
 * and a table of navigation commands. The main path runs select component time profile, assign
 * calendar, select freepass mode, assign component. Two side steps, reached through Create, make a
 * component time profile or a calendar from the first two steps. Every main step sends Error to
 * the assign component step. The constructor sets Steps before it calls SetInitialStep.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard
{
	/// <summary>
	/// Navigator for the Freepass wizard.
	/// </summary>
	[PhilosophySpecific(Philosophy.FocusPro)]
	public class FreepassWizardNavigator : WizardNavigatorBase
	{
		public FreepassWizardNavigator(ILifetimeScope container) : base(container)
		{
			// The second argument true is given only to the first step and the two create steps;
			// the other three use Step's default.
			var selectComponentTimeProfileStep = new Step(FreepassWizardViewNames.SelectComponentTimeProfileView, true);
			var assignCalendarStep = new Step(FreepassWizardViewNames.AssignCalendarView);
			var selectFreepassModeStep = new Step(FreepassWizardViewNames.SelectFreepassModeView);
			var assignComponentStep = new Step(FreepassWizardViewNames.AssignComponentView);
			var createComponentTimeProfileStep = new Step(FreepassWizardViewNames.CreateComponentTimeProfileView, true);
			var createCalendarStep = new Step(FreepassWizardViewNames.CreateCalendarView, true);

			// ResolveNamed throws if no IWizardController is registered under the name, so each
			// name here needs a registration in FreepassWizardModule.
			selectComponentTimeProfileStep.Controller = container.ResolveNamed<IWizardController>(FreepassWizardViewNames.SelectComponentTimeProfileView);
			assignCalendarStep.Controller = container.ResolveNamed<IWizardController>(FreepassWizardViewNames.AssignCalendarView);
			assignComponentStep.Controller = container.ResolveNamed<IWizardController>(FreepassWizardViewNames.AssignComponentView);
			selectFreepassModeStep.Controller = container.ResolveNamed<IWizardController>(FreepassWizardViewNames.SelectFreepassModeView);
			createComponentTimeProfileStep.Controller = container.ResolveNamed<IWizardController>(FreepassWizardViewNames.CreateComponentTimeProfileView);
			createCalendarStep.Controller= container.ResolveNamed<IWizardController>(FreepassWizardViewNames.CreateCalendarView);

			selectComponentTimeProfileStep.AddStepCommand(WizardNavigationNames.Next, assignCalendarStep);
			// Previous and Close on the first step have a null target, as no step comes before it
			// in the graph.
			selectComponentTimeProfileStep.AddStepCommand(WizardNavigationNames.Previous, null);
			selectComponentTimeProfileStep.AddStepCommand(WizardNavigationNames.Create, createComponentTimeProfileStep);
			selectComponentTimeProfileStep.AddStepCommand(WizardNavigationNames.Close, null);
			selectComponentTimeProfileStep.AddStepCommand(WizardNavigationNames.Error, assignComponentStep);
			// The create steps only have Previous and Save, both with null targets, so no entry in
			// this table leads from them to another step.
			createComponentTimeProfileStep.AddStepCommand(WizardNavigationNames.Previous, null);
			createComponentTimeProfileStep.AddStepCommand(WizardNavigationNames.Save, null);

			assignCalendarStep.AddStepCommand(WizardNavigationNames.Next, selectFreepassModeStep);
			assignCalendarStep.AddStepCommand(WizardNavigationNames.Previous, selectComponentTimeProfileStep);
			assignCalendarStep.AddStepCommand(WizardNavigationNames.Error, assignComponentStep);
			assignCalendarStep.AddStepCommand(WizardNavigationNames.Create, createCalendarStep);
			createCalendarStep.AddStepCommand(WizardNavigationNames.Previous, null);
			createCalendarStep.AddStepCommand(WizardNavigationNames.Save, null);

			selectFreepassModeStep.AddStepCommand(WizardNavigationNames.Next, assignComponentStep);
			selectFreepassModeStep.AddStepCommand(WizardNavigationNames.Previous, assignCalendarStep);
			selectFreepassModeStep.AddStepCommand(WizardNavigationNames.Error, assignComponentStep);

			assignComponentStep.AddStepCommand(WizardNavigationNames.Save, null);
			assignComponentStep.AddStepCommand(WizardNavigationNames.Previous, selectFreepassModeStep);
			// Error on the last step points to itself, so a failure there keeps the wizard on
			// assign component.
			assignComponentStep.AddStepCommand(WizardNavigationNames.Error, assignComponentStep);

			// The list places each create step right after the step whose Create command opens it.
			Steps = new List<Step>
			{
				selectComponentTimeProfileStep,
				createComponentTimeProfileStep,
				assignCalendarStep,
				createCalendarStep,
				selectFreepassModeStep,
				assignComponentStep
			};

			SetInitialStep(selectComponentTimeProfileStep);
		}
	}
}
