// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Editors): the editors the project's code and XAML use
// (text, button, popup, combo box, list box and image editors) on plain WPF controls, with EditValue and
// its change events. Compile-only: no templates, no popups.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Editors
{
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public delegate void EditValueChangingEventHandler(object sender, EditValueChangingEventArgs e);

    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    /// <summary>The value is about to change; IsCancel keeps the old one.</summary>
    public class EditValueChangingEventArgs : RoutedEventArgs
    {
        public EditValueChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }

        public bool IsCancel { get; set; }
    }

    /// <summary>What the grid's editor settings create: a full or an in-place editor.</summary>
    public interface IBaseEdit
    {
        object EditValue { get; set; }
    }

    /// <summary>
    /// Base of the editors: EditValue with EditValueChanging (which may cancel) before and
    /// EditValueChanged after each change.
    /// </summary>
    public class BaseEdit : Control, IBaseEdit
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register("EditValue", typeof(object), typeof(BaseEdit),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnEditValueChanged, CoerceEditValue));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(BaseEdit));

        public static readonly DependencyProperty ShowBorderProperty =
            DependencyProperty.Register("ShowBorder", typeof(bool), typeof(BaseEdit), new PropertyMetadata(true));

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public bool ShowBorder
        {
            get { return (bool)GetValue(ShowBorderProperty); }
            set { SetValue(ShowBorderProperty, value); }
        }

        /// <summary>The inner element that does the editing (a template part; none here).</summary>
        public FrameworkElement EditCore { get; protected set; }

        public event EditValueChangingEventHandler EditValueChanging;

        public event EditValueChangedEventHandler EditValueChanged;

        /// <summary>The settings object that creates editors of this kind inside a grid.</summary>
        protected virtual BaseEditSettings CreateEditorSettings()
        {
            return new BaseEditSettings();
        }

        private static object CoerceEditValue(DependencyObject d, object value)
        {
            var edit = (BaseEdit)d;
            var handler = edit.EditValueChanging;
            if (handler == null || Equals(edit.EditValue, value)) return value;
            var args = new EditValueChangingEventArgs(edit.EditValue, value);
            handler(edit, args);
            return args.IsCancel ? edit.EditValue : value;
        }

        private static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (BaseEdit)d;
            edit.EditValueChanged?.Invoke(edit, new EditValueChangedEventArgs(e.OldValue, e.NewValue));
        }
    }

    public class TextEditBase : BaseEdit
    {
    }

    public class TextEdit : TextEditBase
    {
        /// <summary>Selects the whole text (nothing to select without a template).</summary>
        public void SelectAll()
        {
        }
    }

    public class ButtonEdit : TextEdit
    {
        /// <summary>The buttons the editor shows.</summary>
        public ObservableCollection<ButtonInfoBase> ActualButtons { get; } = new ObservableCollection<ButtonInfoBase>();
    }

    public abstract class ButtonInfoBase : FrameworkContentElement
    {
    }

    public class ButtonInfo : ButtonInfoBase
    {
        public GlyphKind GlyphKind { get; set; }
    }

    public enum GlyphKind
    {
        None,
        Search
    }

    public class PopupBaseEdit : ButtonEdit
    {
        public PopupBaseEdit()
        {
            OpenPopupCommand = new OpenPopup(this);
        }

        public bool IsPopupOpen { get; set; }

        /// <summary>Opens the popup (sets IsPopupOpen).</summary>
        public ICommand OpenPopupCommand { get; private set; }

        private sealed class OpenPopup : ICommand
        {
            private readonly PopupBaseEdit owner;

            public OpenPopup(PopupBaseEdit owner)
            {
                this.owner = owner;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                owner.IsPopupOpen = true;
            }
        }
    }

    public class LookUpEditBase : PopupBaseEdit
    {
    }

    public class ComboBoxEdit : LookUpEditBase
    {
        /// <summary>Raised when the editor becomes active inside a grid cell.</summary>
        public event RoutedEventHandler EditorActivated;

        protected override BaseEditSettings CreateEditorSettings()
        {
            return new ComboBoxEditSettings();
        }
    }

    /// <summary>
    /// A list of items with a selection: SelectedItem (its index in ItemsSource is SelectedIndex, whose
    /// change raises SelectedIndexChanged) and, with SelectionMode Multiple or Extended, SelectedItems.
    /// </summary>
    public class ListBoxEdit : BaseEdit
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(ListBoxEdit));

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ListBoxEdit));

        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(ListBoxEdit));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(ListBoxEdit),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(ListBoxEdit),
                new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedIndexChanged));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        public event RoutedEventHandler SelectedIndexChanged;

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (ListBoxEdit)d;
            var items = (edit.ItemsSource as IEnumerable)?.Cast<object>().ToList();
            edit.SelectedIndex = e.NewValue == null || items == null ? -1 : items.IndexOf(e.NewValue);
        }

        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (ListBoxEdit)d;
            edit.SelectedIndexChanged?.Invoke(edit, new RoutedEventArgs());
        }
    }

    /// <summary>Shows an image (Source); LoadCore loads a new one, which the project overrides.</summary>
    public class ImageEdit : BaseEdit
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(ImageSource), typeof(ImageEdit));

        public ImageEdit()
        {
            EditStrategy = new ImageEditStrategy(this);
        }

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>The image element of the template; with no template there is none.</summary>
        protected Image Image { get; set; }

        protected ImageEditStrategy EditStrategy { get; private set; }

        /// <summary>Loads an image into the editor; the stand-in has no dialog of its own.</summary>
        protected virtual void LoadCore()
        {
        }
    }

    /// <summary>Applies edits of an ImageEdit.</summary>
    public class ImageEditStrategy
    {
        private readonly ImageEdit editor;

        public ImageEditStrategy(ImageEdit editor)
        {
            this.editor = editor;
        }

        public void SetImage(ImageSource image)
        {
            editor.Source = image;
            editor.EditValue = image;
        }
    }

    /// <summary>A lightweight editor that grid cells use instead of a full one.</summary>
    public class InplaceBaseEdit : Control, IBaseEdit
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register("EditValue", typeof(object), typeof(InplaceBaseEdit));

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }
    }
}
