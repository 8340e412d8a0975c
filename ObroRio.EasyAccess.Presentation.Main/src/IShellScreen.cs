/*
 * Contract for the shell window: navigating to named views, updating and blocking the navigation
 * controls, and showing or closing a modal window.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Main
{
  public interface IShellScreen
  {
    void RefreshNavBar();
    bool IsNavigationBlocked { get; }
    void UpdateNavBar(string viewName);
    void NavigateTo(string viewName, FrameworkElement view);
    void BlockNavigationControls(bool block);
    void ShowInModalWindow(FrameworkElement view);
    void CloseModalWindow();
    bool IsModalWindowDisplayed { get; }
  }
}
