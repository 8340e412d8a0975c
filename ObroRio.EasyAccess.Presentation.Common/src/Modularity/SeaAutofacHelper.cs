/*
 * Registers a module's classes with an Autofac ContainerBuilder by naming convention. For a
 * component name X, a class is found when its name ends with, or equals, X plus "Controller",
 * "View", "ViewModel" or "Navigator" and it implements the matching contract; it is then
 * registered as a named service for that contract and as all its interfaces. A
 * PhilosophySpecificAttribute on such a type changes its registration name to "X.philosophy", with
 * one name for each philosophy the attribute lists. Two types in one group that claim the same
 * philosophy make registration throw. Entity view models are named "service.EntityViewModel", with
 * an optional philosophy suffix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Autofac;
using Autofac.Builder;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
namespace ObroRio.EasyAccess.Presentation.Common.Modularity
{
  public static class SeaAutofacHelper
  {
    private const string ViewSuffix = "View";
    private const string ViewModelSuffix = "ViewModel";
    private const string ControllerSuffix = "Controller";
    private const string NavigatorSuffix = "Navigator";

    public static void RegisterSeaNavigation<T>(
      this ContainerBuilder builder,
      NavigationGroups group)
      where T : NavigationItemsFactoryBase
    {
      // Keyed by the group value, so resolving INavigationItemsFactory with that key yields T,
      // shared within one lifetime scope.
      builder.RegisterType<T>().Keyed<INavigationItemsFactory>((object) group).InstancePerLifetimeScope();
    }

    public static void RegisterSeaComponent(
      this ContainerBuilder builder,
      string componentName,
      Type moduleType,
      bool hasToExactlyEqual = false)
    {
      if (builder == null)
        throw new ArgumentNullException(nameof (builder));
      if (componentName == null)
        throw new ArgumentNullException(nameof (componentName));
      if (moduleType == (Type) null)
        throw new ArgumentNullException(nameof (moduleType));
      // Only concrete classes from moduleType's assembly are candidates, and the same array is
      // searched by all three passes.
      Type[] array = ((IEnumerable<Type>) moduleType.Assembly.GetTypes()).Where<Type>((Func<Type, bool>) (t =>
      {
        if (t.IsClass)
          return !t.IsAbstract;
        return false;
      })).ToArray<Type>();
      SeaAutofacHelper.RegisterControllers(builder, componentName, hasToExactlyEqual, (IEnumerable<Type>) array);
      SeaAutofacHelper.RegisterViews(builder, componentName, hasToExactlyEqual, (IEnumerable<Type>) array);
      SeaAutofacHelper.RegisterViewModels(builder, componentName, hasToExactlyEqual, (IEnumerable<Type>) array);
    }

    private static void RegisterViewModels(
      ContainerBuilder builder,
      string componentName,
      bool hasToExactlyEqual,
      IEnumerable<Type> allTypes)
    {
      List<Type> vmTypes = allTypes.Where<Type>((Func<Type, bool>) (t =>
      {
        // Besides the name match, only types implementing INotifyPropertyChanged are kept, so a
        // similarly named class that does not implement it is skipped.
        if (SeaAutofacHelper.EvaluateTypeName(t, componentName + "ViewModel", hasToExactlyEqual))
          return typeof (INotifyPropertyChanged).IsAssignableFrom(t);
        return false;
      })).ToList<Type>();
      // The check runs before any of this group's registrations, so a philosophy conflict throws
      // before the group registers anything.
      SeaAutofacHelper.CheckPhilosophySpecificAttributes((IList<Type>) vmTypes);
      vmTypes.ForEach((Action<Type>) (vmType =>
      {
        foreach (string registrationName in SeaAutofacHelper.GetComponentNames(vmType, componentName))
          builder.RegisterType(vmType).AsImplementedInterfaces().Named<INotifyPropertyChanged>(registrationName).InstancePerLifetimeScope();
      }));
    }

    private static void RegisterViews(
      ContainerBuilder builder,
      string componentName,
      bool hasToExactlyEqual,
      IEnumerable<Type> allTypes)
    {
      List<Type> viewTypes = allTypes.Where<Type>((Func<Type, bool>) (t =>
      {
        // Only FrameworkElement subclasses count as views.
        if (SeaAutofacHelper.EvaluateTypeName(t, componentName + "View", hasToExactlyEqual))
          return typeof (FrameworkElement).IsAssignableFrom(t);
        return false;
      })).ToList<Type>();
      SeaAutofacHelper.CheckPhilosophySpecificAttributes((IList<Type>) viewTypes);
      viewTypes.ForEach((Action<Type>) (viewType =>
      {
        foreach (string registrationName in SeaAutofacHelper.GetComponentNames(viewType, componentName))
          builder.RegisterType(viewType).AsImplementedInterfaces().Named<FrameworkElement>(registrationName).InstancePerLifetimeScope();
      }));
    }

    /// <summary>
    /// Returns at once when no attribute lists any philosophy. Otherwise it collects philosophies
    /// in order and throws on the first repeat. Example: if AView lists [P1] and BView lists [P1,
    /// P2], P1 is seen again at BView and the message names BView. A single attribute that lists
    /// one philosophy twice also throws.
    /// </summary>
    private static void CheckPhilosophySpecificAttributes(IList<Type> checkTypes)
    {
      List<Tuple<PhilosophySpecificAttribute, Type>> tupleList = SeaAutofacHelper.AllAppliedPhilosophies(checkTypes);
      if (!tupleList.SelectMany<Tuple<PhilosophySpecificAttribute, Type>, Philosophy>((Func<Tuple<PhilosophySpecificAttribute, Type>, IEnumerable<Philosophy>>) (s => s.Item1.Philosophies)).Any<Philosophy>())
        return;
      List<Philosophy> distinctAppliedPhilosophies = new List<Philosophy>();
      tupleList.ForEach((Action<Tuple<PhilosophySpecificAttribute, Type>>) (s =>
      {
        foreach (Philosophy philosophy in s.Item1.Philosophies)
        {
          if (!distinctAppliedPhilosophies.Contains(philosophy))
          {
            distinctAppliedPhilosophies.Add(philosophy);
          }
          else
          {
            string message = string.Format("RegisterSeaComponent error.{0}It is not possible to apply PhilosophySpecificAttribute to more types ({1}) with same philosophy ({2}).", (object) Environment.NewLine, (object) s.Item2.Name, (object) philosophy);
            throw new Exception(message);
          }
        }
      }));
    }

    private static List<Tuple<PhilosophySpecificAttribute, Type>> AllAppliedPhilosophies(
      IList<Type> checkTypes)
    {
      // Inherited attributes are included because of GetCustomAttributes(true). SingleOrDefault
      // throws if a type carries more than one PhilosophySpecificAttribute, and types carrying
      // none are dropped from the result.
      return checkTypes.Select(t => new
      {
        t = t,
        philosphyAttribute = t.GetCustomAttributes(true).OfType<PhilosophySpecificAttribute>().SingleOrDefault<PhilosophySpecificAttribute>()
      }).Where(c => c.philosphyAttribute != null).Select(c => Tuple.Create<PhilosophySpecificAttribute, Type>(c.philosphyAttribute, c.t)).ToList<Tuple<PhilosophySpecificAttribute, Type>>();
    }

    private static void RegisterControllers(
      ContainerBuilder builder,
      string componentName,
      bool hasToExactlyEqual,
      IEnumerable<Type> allTypes)
    {
      // Only the first matching type is registered, under the plain component name; further
      // matches are ignored and philosophy attributes play no part here.
      Type controllerType = allTypes.FirstOrDefault<Type>((Func<Type, bool>) (t =>
      {
        if (SeaAutofacHelper.EvaluateTypeName(t, componentName + "Controller", hasToExactlyEqual))
          return typeof (IController).IsAssignableFrom(t);
        return false;
      }));
      builder.RegisterType(controllerType).AsImplementedInterfaces().Named<IController>(componentName).InstancePerLifetimeScope();
    }

    private static IEnumerable<string> GetComponentNames(
      Type type,
      string defaultName)
    {
      // Example: defaultName "Person" with an attribute listing P1 and P2 gives "Person.P1" and
      // "Person.P2", and with no attribute it gives just "Person". An attribute with an empty list
      // gives no names, so that type is not registered at all.
      return type.GetCustomAttributes(true).OfType<PhilosophySpecificAttribute>().SingleOrDefault<PhilosophySpecificAttribute>()?.Philosophies.Select<Philosophy, string>((Func<Philosophy, string>) (philosophy => SeaAutofacHelper.FormatPhilosophyServiceName(defaultName, philosophy))).ToArray<string>() ?? new string[1]
      {
        defaultName
      };
    }

    private static string FormatPhilosophyServiceName(
      string defaultName,
      Philosophy philosophy)
    {
      // The philosophy is formatted with its string form.
      return string.Format("{0}.{1}", (object) defaultName, (object) philosophy);
    }

    /// <summary>
    /// Both modes compare ordinally, so the match is case-sensitive. In suffix mode, "Person" plus
    /// "View" matches both "PersonView" and "VipPersonView".
    /// </summary>
    private static bool EvaluateTypeName(Type t, string typeName, bool exactlyEqual)
    {
      if (exactlyEqual)
        return t.Name.Equals(typeName, StringComparison.Ordinal);
      return t.Name.EndsWith(typeName, StringComparison.Ordinal);
    }

    public static void RegisterEntityViewModelForService(
      this ContainerBuilder builder,
      string serviceName,
      Type registeredType,
      Type resolveAsType)
    {
      // Example: a type with no attribute gets one registration named "Orders.EntityViewModel" for
      // service "Orders". A type listing P1 gets "Orders.EntityViewModel.P1", set explicitly to
      // InstancePerDependency.
      Philosophy[] typePhilosophies = SeaAutofacHelper.GetTypePhilosophies(registeredType);
      if (typePhilosophies.Length == 0)
      {
        string name = string.Join(".", serviceName, "EntityViewModel");
        // No lifetime is set here, so Autofac's default of one instance per dependency applies.
        builder.RegisterType(registeredType).Named(name, resolveAsType);
      }
      else
      {
        foreach (Philosophy philosophy in typePhilosophies)
        {
          string name = string.Join(".", serviceName, "EntityViewModel", philosophy);
          builder.RegisterType(registeredType).Named(name, resolveAsType).InstancePerDependency();
        }
      }
    }

    public static void RegisterEntityViewModelForService<TRegistered, TResolved>(
      this ContainerBuilder builder,
      string serviceName)
      where TRegistered : TResolved
    {
      // The constraint checks at compile time that TRegistered can be resolved as TResolved.
      SeaAutofacHelper.RegisterEntityViewModelForService(builder, serviceName, typeof (TRegistered), typeof (TResolved));
    }

    public static void RegisterEntityViewModelForService<TRegistered>(
      this ContainerBuilder builder,
      string serviceName)
    {
      SeaAutofacHelper.RegisterEntityViewModelForService(builder, serviceName, typeof (TRegistered), typeof (TRegistered));
    }

    /// <summary>
    /// Unlike GetComponentNames, this method accepts several attributes, skips null or empty lists,
    /// and removes duplicate philosophies. An empty result selects the unsuffixed name.
    /// </summary>
    private static Philosophy[] GetTypePhilosophies(Type type)
    {
      List<PhilosophySpecificAttribute> list = type.GetCustomAttributes(true).OfType<PhilosophySpecificAttribute>().ToList<PhilosophySpecificAttribute>();
      List<Philosophy> philosophyList = new List<Philosophy>();
      foreach (PhilosophySpecificAttribute specificAttribute in list)
      {
        if (specificAttribute.Philosophies != null && specificAttribute.Philosophies.Length != 0)
          philosophyList.AddRange((IEnumerable<Philosophy>) specificAttribute.Philosophies);
      }
      return philosophyList.Distinct<Philosophy>().ToArray<Philosophy>();
    }

    public static void RegisterWizardNavigator(
      this ContainerBuilder builder,
      string serviceName,
      Type moduleType)
    {
      if (builder == null)
        throw new ArgumentNullException(nameof (builder));
      if (serviceName == null)
        throw new ArgumentNullException(nameof (serviceName));
      if (moduleType == (Type) null)
        throw new ArgumentNullException(nameof (moduleType));
      // Here the name must equal serviceName plus "Navigator" exactly, and candidates are not
      // limited to concrete classes before the interface check.
      List<Type> navigatorTypes = ((IEnumerable<Type>) moduleType.Assembly.GetTypes()).Where<Type>((Func<Type, bool>) (t =>
      {
        if (SeaAutofacHelper.EvaluateTypeName(t, serviceName + "Navigator", true))
          return typeof (IWizardNavigator).IsAssignableFrom(t);
        return false;
      })).ToList<Type>();
      SeaAutofacHelper.CheckPhilosophySpecificAttributes((IList<Type>) navigatorTypes);
      navigatorTypes.ForEach((Action<Type>) (navigatorType =>
      {
        foreach (string componentName in SeaAutofacHelper.GetComponentNames(navigatorType, serviceName))
          builder.RegisterType(navigatorType).AsImplementedInterfaces().Named<IWizardNavigator>(componentName).InstancePerLifetimeScope();
      }));
    }

    /// <summary>
    /// The controller and the view models are both searched by controllerServiceName, while views
    /// are searched once for each entry of lstViewServiceNames. All three searches share one array
    /// of concrete classes.
    /// </summary>
    public static void RegisterWizardComponent(
      this ContainerBuilder builder,
      IEnumerable<string> lstViewServiceNames,
      string controllerServiceName,
      Type moduleType,
      bool hasToExactlyEqual = false)
    {
      if (builder == null)
        throw new ArgumentNullException(nameof (builder));
      if (lstViewServiceNames == null)
        throw new ArgumentNullException(nameof (lstViewServiceNames));
      if (controllerServiceName == null)
        throw new ArgumentNullException(nameof (controllerServiceName));
      if (moduleType == (Type) null)
        throw new ArgumentNullException(nameof (moduleType));
      Type[] types = ((IEnumerable<Type>) moduleType.Assembly.GetTypes()).Where<Type>((Func<Type, bool>) (t => t.IsClass && !t.IsAbstract)).ToArray<Type>();
      SeaAutofacHelper.RegisterWizardControllers(builder, controllerServiceName, hasToExactlyEqual, (IEnumerable<Type>) types);
      foreach (string serviceName in lstViewServiceNames)
        SeaAutofacHelper.RegisterViews(builder, serviceName, hasToExactlyEqual, (IEnumerable<Type>) types);
      SeaAutofacHelper.RegisterWizardViewModels(builder, controllerServiceName, hasToExactlyEqual, (IEnumerable<Type>) types);
    }

    private static void RegisterWizardControllers(
      ContainerBuilder builder,
      string componentName,
      bool hasToExactlyEqual,
      IEnumerable<Type> allTypes)
    {
      // As in RegisterControllers, only the first match is taken, here restricted to
      // IWizardController implementations.
      Type controllerType = allTypes.FirstOrDefault<Type>((Func<Type, bool>) (t =>
      {
        if (SeaAutofacHelper.EvaluateTypeName(t, componentName + "Controller", hasToExactlyEqual))
          return typeof (IWizardController).IsAssignableFrom(t);
        return false;
      }));
      builder.RegisterType(controllerType).AsImplementedInterfaces().Named<IWizardController>(componentName).InstancePerLifetimeScope();
    }

    private static void RegisterWizardViewModels(
      ContainerBuilder builder,
      string componentName,
      bool hasToExactlyEqual,
      IEnumerable<Type> allTypes)
    {
      List<Type> vmTypes = allTypes.Where<Type>((Func<Type, bool>) (t =>
      {
        // Wizard view models must implement INavigationPage and are registered under that contract
        // instead of INotifyPropertyChanged.
        if (SeaAutofacHelper.EvaluateTypeName(t, componentName + "ViewModel", hasToExactlyEqual))
          return typeof (INavigationPage).IsAssignableFrom(t);
        return false;
      })).ToList<Type>();
      SeaAutofacHelper.CheckPhilosophySpecificAttributes((IList<Type>) vmTypes);
      vmTypes.ForEach((Action<Type>) (vmType =>
      {
        foreach (string registrationName in SeaAutofacHelper.GetComponentNames(vmType, componentName))
          builder.RegisterType(vmType).AsImplementedInterfaces().Named<INavigationPage>(registrationName).InstancePerLifetimeScope();
      }));
    }
  }
}
