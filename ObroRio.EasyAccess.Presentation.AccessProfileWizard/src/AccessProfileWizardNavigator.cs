/*
 * Builds the access profile wizard as a graph of eight named steps linked by command names, then
 * starts it at the step that chooses an access profile. Each step gets a controller resolved by
 * name from the lifetime scope. The CreateAccessProfile, AssignDoorGroup, EditSinglePermissions
 * and AssignMediaTimeProfile steps all share one controller object. Controllers and commands are
 * wired before the step list is assigned and the initial step is set.
 */
using System.Collections.Generic;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Wizard;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class AccessProfileWizardNavigator : WizardNavigatorBase
    {
        public AccessProfileWizardNavigator(ILifetimeScope container) : base(container)
        {
            // The second argument is true for the five steps whose names are registered as their
            // own wizard components, and false for the three that reuse the create-access-profile
            // controller.
            var chooseAccessProfile = new Step("ChooseAccessProfile", true);
            var assignMedia = new Step("AssignMedia", true);
            var createAccessProfile = new Step("CreateAccessProfile", true);
            var assignDoorGroup = new Step("AssignDoorGroup", false);
            var createDoorGroup = new Step("CreateDoorGroup", true);
            var editSinglePermissions = new Step("EditSinglePermissions", false);
            var assignMediaTimeProfile = new Step("AssignMediaTimeProfile", false);
            var createMediaTimeProfile = new Step("CreateMediaTimeProfile", true);

            assignMedia.Controller = container.ResolveNamed<IWizardController>("AssignMedia");
            chooseAccessProfile.Controller = container.ResolveNamed<IWizardController>("ChooseAccessProfile");
            // Resolved once and assigned to four steps, so those steps work on the same controller
            // object rather than four separate ones.
            IWizardController createAccessProfileViewModel = container.ResolveNamed<IWizardController>("CreateAccessProfile");
            createAccessProfile.Controller = createAccessProfileViewModel;
            assignDoorGroup.Controller = createAccessProfileViewModel;
            editSinglePermissions.Controller = createAccessProfileViewModel;
            assignMediaTimeProfile.Controller = createAccessProfileViewModel;
            createDoorGroup.Controller = container.ResolveNamed<IWizardController>("CreateDoorGroup");
            createMediaTimeProfile.Controller = container.ResolveNamed<IWizardController>("CreateMediaTimeProfile");

            // Each command name maps to a target step; several commands, such as Previous, Close
            // and Save, are given null instead of a step.
            chooseAccessProfile.AddStepCommand("Next", assignMedia);
            chooseAccessProfile.AddStepCommand("Previous", null);
            chooseAccessProfile.AddStepCommand("Create", createAccessProfile);
            chooseAccessProfile.AddStepCommand("Close", null);

            assignMedia.AddStepCommand("Previous", null);
            assignMedia.AddStepCommand("Save", null);

            createAccessProfile.AddStepCommand("Next", assignDoorGroup);
            createAccessProfile.AddStepCommand("Previous", null);
            // Every step in the creation chain, createAccessProfile included, routes Error back to
            // createAccessProfile.
            createAccessProfile.AddStepCommand("Error", createAccessProfile);

            assignDoorGroup.AddStepCommand("Next", editSinglePermissions);
            assignDoorGroup.AddStepCommand("Previous", createAccessProfile);
            assignDoorGroup.AddStepCommand("Error", createAccessProfile);
            // Create branches out to createDoorGroup, which has no Next of its own, only Previous
            // and Save with null targets.
            assignDoorGroup.AddStepCommand("Create", createDoorGroup);

            createDoorGroup.AddStepCommand("Previous", null);
            createDoorGroup.AddStepCommand("Save", null);

            // The creation chain runs createAccessProfile, assignDoorGroup, editSinglePermissions,
            // assignMediaTimeProfile via Next, with Previous links stepping back one at a time.
            editSinglePermissions.AddStepCommand("Next", assignMediaTimeProfile);
            editSinglePermissions.AddStepCommand("Previous", assignDoorGroup);
            editSinglePermissions.AddStepCommand("Error", createAccessProfile);

            assignMediaTimeProfile.AddStepCommand("Previous", editSinglePermissions);
            // assignMediaTimeProfile ends the chain: it has Save but no Next.
            assignMediaTimeProfile.AddStepCommand("Save", null);
            assignMediaTimeProfile.AddStepCommand("Create", createMediaTimeProfile);
            assignMediaTimeProfile.AddStepCommand("Error", createAccessProfile);

            createMediaTimeProfile.AddStepCommand("Previous", null);
            createMediaTimeProfile.AddStepCommand("Save", null);

            // The list holds all eight steps, including the branch steps reached only by Create
            // commands.
            Steps = new List<Step>
                        {
                            chooseAccessProfile, assignMedia, createAccessProfile, assignDoorGroup, createDoorGroup,
                            editSinglePermissions, assignMediaTimeProfile, createMediaTimeProfile
                        };

            // From here Next leads to assignMedia and Create leads into the four-step creation
            // chain.
            SetInitialStep(chooseAccessProfile);
        }
    }
}
