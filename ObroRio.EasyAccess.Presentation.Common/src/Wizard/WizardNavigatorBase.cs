/*
 * Runs a wizard whose steps can open nested sub-flows. A stack holds one item per level, and each
 * item owns a child Autofac scope, the step that opened it, and the controllers set up in that
 * scope. A navigation command message asks the current step for its next step and runs
 * NavigatingFrom through the dispatcher service. If that returns true, Navigate pushes, pops or
 * reuses stack items, changes the view, and calls NavigatingTo. A subclass must call
 * SetInitialStep, then InitializeWizardStepView, then InitializeWizardModalViewModel. Cleanup pops
 * and disposes every level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autofac;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Common.Wizard
{
	public class WizardNavigatorBase : ViewModelBase, IWizardNavigator
	{
		/// <summary>
		/// The top item is the current nesting level; the bottom item is the one pushed by
		/// SetInitialStep.
		/// </summary>
		private readonly Stack<WizardStackItem> nestedStepsStack;
		private readonly ILifetimeScope scope;
		private readonly IDispatcherService dispatcherService;

		private IWizardStepView wizardStepView;
		private IWizardHost wizardHost;

		public IList<Step> Steps { get; set; }

		public WizardContext WizardContext { get; } = new WizardContext();

		public WizardNavigatorBase(ILifetimeScope scope)
		{
			nestedStepsStack = new Stack<WizardStackItem>();

			MessengerInstance.Register<INavigateWizardCommandMessage>(this, true, OnNavigateCommand);
			this.scope = scope;
			// Resolved once from the root scope, not from any step scope.
			dispatcherService = scope.Resolve<IDispatcherService>();
		}

		protected void SetInitialStep(Step step)
		{
			// The initial step gets its own child scope, so popping the last item disposes it and
			// ends the wizard.
			var initialStepScope = scope.BeginLifetimeScope();
			step.Controller.Initialize(initialStepScope);

			var stackItem = new WizardStackItem(initialStepScope, step);
			stackItem.VisitedControllers.Add(step.Controller);
			nestedStepsStack.Push(stackItem);

			WizardContext.CurrentStep = step;
		}

		public void InitializeWizardStepView(IWizardStepView wizardStepView)
		{
			this.wizardStepView = wizardStepView;
			this.wizardStepView.CurrentView = WizardContext.CurrentStep.StepView;
		}

		public void InitializeWizardModalViewModel(IWizardHost wizardModalViewModel)
		{
			wizardHost = wizardModalViewModel;
			SetWizardHostDefaultState();
			// The host must be assigned before this, because NavigatingTo receives it.
			nestedStepsStack.Peek().CurrentStep.Controller.NavigationPage.NavigatingTo(WizardContext, this.wizardHost);
		}

		private void SetWizardHostDefaultState()
		{
			wizardHost.NextEnabled = true;
			wizardHost.PreviousEnabled = true;
			wizardHost.SaveEnabled = true;
		}

		private FrameworkElement Navigate(Step nextStep)
		{
			// Navigating to the step already current changes nothing and just returns its view.
			if (!ReferenceEquals(nextStep, WizardContext.CurrentStep))
			{
				// A null next step closes the current nesting level. For example, if A pushed a
				// level for B and B returns null, the level is popped and A becomes current again
				// if its controller has a NavigationPage.
				if (nextStep == null)
				{
					var stackItem = nestedStepsStack.Peek();
					Step movedStep = stackItem.CreatingStep;

					DisposeItem();

					// Popping the last level finishes the wizard, and the null view returned here
					// tells OnNavigateCommand to skip NavigatingTo.
					if (!nestedStepsStack.Any())
					{
						wizardHost.OnWizardFinished();
						return null;
					}

					if (movedStep.Controller.NavigationPage != null)
					{
						WizardContext.CurrentStep = movedStep;
					}
					else
					{
						// CurrentStep of a stack item is set only when it is pushed, so this is
						// the step that level started with.
						WizardContext.CurrentStep = nestedStepsStack.Peek().CurrentStep;
					}
				}
				else
				{
					SetWizardHostDefaultState();

					// A new level is pushed only if the step asks for a scope, did not open the
					// current level, and its controller has not been visited in that level.
					// Otherwise the step is reused in the current scope.
					if (nextStep.RequiresNewScope && !ReferenceEquals(nextStep, nestedStepsStack.Peek().CreatingStep) &&
						!nestedStepsStack.Peek().VisitedControllers.Any(c => ReferenceEquals(c, nextStep.Controller)))
					{
						AddChildStepOnStack(nextStep);
					}
					else
					{
						ChangeCurrentStepOnStack(nextStep);
					}

					WizardContext.CurrentStep = nextStep;
				}

				WizardContext.CurrentStep.Controller.ChangeView(WizardContext.CurrentStep.ServiceName);
			}

			return WizardContext.CurrentStep.StepView;
		}

		/// <summary>
		/// Initializes the controller in the top level's scope on the first visit only, so going
		/// back and forth does not initialize it again.
		/// </summary>
		private void ChangeCurrentStepOnStack(Step step)
		{
			var stackItem = nestedStepsStack.Peek();
			if (!stackItem.VisitedControllers.Contains(step.Controller))
			{
				step.Controller.Initialize(stackItem.LifetimeScope);
				stackItem.VisitedControllers.Add(step.Controller);
			}
		}

		private void AddChildStepOnStack(Step step)
		{
			var childStepScope = scope.BeginLifetimeScope();
			step.Controller.Initialize(childStepScope);

			// The step being left is recorded as the creator, so popping this level returns to it.
			var stackItem = new WizardStackItem(childStepScope, WizardContext.CurrentStep);
			stackItem.VisitedControllers.Add(step.Controller);
			stackItem.CurrentStep = step;

			nestedStepsStack.Push(stackItem);
		}

		/// <summary>
		/// Controllers are cleaned up before their scope is disposed, because they were initialized
		/// with that scope.
		/// </summary>
		private void DisposeItem()
		{
			var stackItem = nestedStepsStack.Pop();

			foreach (var visitedController in stackItem.VisitedControllers)
			{
				visitedController.Cleanup();
			}

			stackItem.LifetimeScope.Dispose();
		}

		private void OnNavigateCommand(INavigateWizardCommandMessage message)
		{
			WizardContext.ExecutingCommand = message.CommandName;
			// The next step is chosen from the step that is current when the message arrives,
			// before the asynchronous check runs.
			var nextStep = WizardContext.CurrentStep.GetNextStep(message.CommandName);

			dispatcherService.RunAsyncAndContinue(
				() => WizardContext.CurrentStep.Controller.NavigationPage.NavigatingFrom(WizardContext),
				result =>
				{
					// A false result from NavigatingFrom cancels the move and leaves the current
					// step and view unchanged. Errors raised while it runs are handled by the
					// empty callback below, so nothing further happens.
					if (result)
					{
						wizardStepView.CurrentView = Navigate(nextStep);
						MessengerInstance.Send(new UpdateBusyIndicatorState(true));

						if (wizardStepView.CurrentView != null)
						{
							WizardContext.CurrentStep.Controller.NavigationPage.NavigatingTo(WizardContext, wizardHost);
						}
					}
				},
				e => { },
				null);
		}

		public override void Cleanup()
		{
			// Unwinds from the top down, so nested scopes are disposed before the scopes of the
			// levels that opened them.
			while (nestedStepsStack.Count > 0)
			{
				DisposeItem();
			}

			MessengerInstance.Unregister<INavigateWizardCommandMessage>(this, true, OnNavigateCommand);

			base.Cleanup();
		}

		/// <summary>
		/// One nesting level: its scope, the step that opened it, the step it started on, and the
		/// controllers initialized in its scope.
		/// </summary>
		private class WizardStackItem
		{
			public WizardStackItem(ILifetimeScope lifetimeScope, Step creatingStep)
			{
				LifetimeScope = lifetimeScope;
				CreatingStep = creatingStep;
				CurrentStep = creatingStep;
				VisitedControllers = new List<IWizardController>();
			}

			public ILifetimeScope LifetimeScope { get; private set; }

			public Step CreatingStep { get; private set; }

			public Step CurrentStep { get; set; }

			public ICollection<IWizardController> VisitedControllers { get; private set; }
		}
	}

}
