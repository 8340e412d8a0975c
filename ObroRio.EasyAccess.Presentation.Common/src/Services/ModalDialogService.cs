/*
 * Shows a user control inside a modal DXWindow and reports how it was closed. The window is built
 * once in the constructor, and the service subscribes to ModalWindowCloseMessage on the given
 * messenger. When that message arrives, the window is closed and the result it carries is stored.
 * ShowDialog blocks until the window closes and returns the stored result, which starts as Cancel.
 * GetDataContext gives the content's view model typed as T.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace ObroRio.EasyAccess.Presentation.Common.Services
{
	using System.Windows.Forms;
	using System.Windows.Markup;

	using DevExpress.Xpf.Core;

	using GalaSoft.MvvmLight.Messaging;

	using ObroRio.EasyAccess.Presentation.Common.Messages;

	/// <summary>
	///     Service manages a modal DXWindow, which contains specific user control.
	/// </summary>
	public class ModalDialogService<T> : IModalDialogService<T>
		where T : class
	{
		private readonly DXWindow window;

		private readonly IMessenger messengerInstance;

		private DialogResult result;

		public ModalDialogService(
			FrameworkElement frameworkContentElement,
			string title,
			IMessenger messengerInstance,
			double? height = null,
			double? width = null)
		{
			if (messengerInstance != null)
			{
				this.messengerInstance = messengerInstance;
			}

			this.window = new DXWindow
			{
				Content = frameworkContentElement,
				Title = title,
				SizeToContent = SizeToContent.WidthAndHeight,
				ResizeMode = ResizeMode.NoResize,
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				Icon = new BitmapImage(new Uri("pack://application:,,,/ObroRio.EasyAccess.Presentation.Main;component/Images/sea-groove.ico")),
				ShowIcon = false
			};

			// An explicit height or width is applied after the window's sizing settings are set.
			if (height.HasValue)
			{
				this.window.Height = height.Value;
			}

			if (width.HasValue)
			{
				this.window.Width = width.Value;
			}

			// With the derived-messages flag set to true, messages of subclasses of
			// ModalWindowCloseMessage also close this window.
			this.messengerInstance.Register<ModalWindowCloseMessage>(
				this,
				true,
				this.CloseMessageExecute);
            // Closing the window in any way other than the close message leaves this default, so
            // ShowDialog then returns Cancel.
            result = DialogResult.Cancel;
		}

		private void CloseMessageExecute(ModalWindowCloseMessage modalWindowCloseMessage)
		{
			this.window?.Close();
            result = modalWindowCloseMessage.Result;
		}

		public DialogResult ShowDialog()
		{
			this.window?.ShowDialog();
			return result;
		}

		public T GetDataContext()
		{
			// Returns null if the content is not a FrameworkElement or its DataContext is not a T.
			return (window.Content as FrameworkElement)?.DataContext as T;
		}
	}
}
