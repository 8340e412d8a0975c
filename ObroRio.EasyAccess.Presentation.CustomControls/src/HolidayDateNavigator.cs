/*
 * A DevExpress date navigator that shows one year at a time and highlights dates listed in a bound
 * collection of colored date items. CurrentYear drives FocusedDate, and the previous and next year
 * commands only step CurrentYear. The cells are restyled by walking the visual tree to each
 * month-view cell. That restyling runs after a year change, after the ColoredDates collection is
 * replaced, and after its contents change when it raises change notifications. A left double-click
 * sets a flag that the calendar button click reads to run DateDoubleClickCommand, and every mouse
 * press clears it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors.DateNavigator;
using DevExpress.Xpf.Editors.DateNavigator.Controls;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    public class HolidayDateNavigator : DateNavigator
    {
        /// <summary>
        /// Handed to the year commands; it stays null when the parameterless constructor is used.
        /// </summary>
        private readonly ILogger logger;

        public static readonly DependencyProperty CurrentYearProperty;

        /// <summary>
        /// Set on a left double-click and cleared on each mouse press; OnCalendarButtonClick runs
        /// the double-click command only while it is set.
        /// </summary>
        private bool leftMouseButtonDoubleClicked;

        public static readonly DependencyProperty ColoredDatesProperty;

        public static readonly DependencyProperty DateDoubleClickCommandProperty;

        private SafeRelayCommand previousYearCommand;

        private SafeRelayCommand nextYearCommand;

        static HolidayDateNavigator()
        {
            // Defaults to 0, and changes go to OnCurrentYearChanged.
            CurrentYearProperty = DependencyProperty.RegisterAttached("CurrentYear", typeof(int), typeof(HolidayDateNavigator),
                new PropertyMetadata(0, OnCurrentYearChanged));

            // Defaults to null, and while it is null ApplyColoredDatesTemplate leaves every cell
            // untouched.
            ColoredDatesProperty = DependencyProperty.RegisterAttached("ColoredDates", typeof(IEnumerable<IColoredDateItem>), typeof(HolidayDateNavigator),
                new PropertyMetadata(null, OnColoredDatesChanged));

            DateDoubleClickCommandProperty = DependencyProperty.Register("DateDoubleClickCommand", typeof(ICommand), typeof(HolidayDateNavigator));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(HolidayDateNavigator),
                new FrameworkPropertyMetadata(typeof(HolidayDateNavigator)));
        }

        /// <summary>
        /// Setting CurrentYear from its default 0 to this year passes through OnCurrentYearChanged,
        /// where an old value of 0 takes the January 1 branch, so focus starts on January 1 of the
        /// current year.
        /// </summary>
        public HolidayDateNavigator()
        {
            CurrentYear = DateTime.Today.Year;
            FocusedDate = new DateTime(CurrentYear, 1, 1);
        }

        /// <summary>
        /// Same start-up as the default constructor, but also keeps the logger that the lazily
        /// created year commands receive.
        /// </summary>
        public HolidayDateNavigator(ILogger logger)
        {
            CurrentYear = DateTime.Today.Year;
            FocusedDate = new DateTime(CurrentYear, 1, 1);

            this.logger = logger;
        }


        public ICommand PreviousYearCommand
        {
            get
            {
                // Created on first read and reused afterwards, so every binding gets the same
                // command instance.
                return previousYearCommand ?? (previousYearCommand = new SafeRelayCommand(OnPreviousYear, logger));
            }
        }

        private void OnPreviousYear()
        {
            // Moving back focuses January 1 of the earlier year, because the new value is smaller
            // than the old one.
            CurrentYear--;
        }

        public ICommand NextYearCommand
        {
            get
            {
                return nextYearCommand ?? (nextYearCommand = new SafeRelayCommand(OnNextYear, logger));

            }
        }
        private void OnNextYear()
        {
            // Moving forward from a non-zero year focuses December 31 of the new year, e.g. year Y
            // to Y+1 lands on December 31 of Y+1.
            CurrentYear++;
        }

        public int CurrentYear
        {
            get
            {
                return (int)GetValue(CurrentYearProperty);
            }
            set
            {
                SetValue(CurrentYearProperty, value);
            }
        }

        /// <summary>
        /// The change callback casts the target to HolidayDateNavigator before forwarding the
        /// change.
        /// </summary>
        private static void OnCurrentYearChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HolidayDateNavigator)d).OnCurrentYearChanged(e);
        }

        private void OnCurrentYearChanged(DependencyPropertyChangedEventArgs e)
        {
            if (!object.Equals(e.NewValue, e.OldValue))
            {
                // A new year of 0 or below resets focus to January 1 of today's year but leaves
                // CurrentYear at that value.
                if (e.NewValue != null && e.OldValue != null && ((int)e.NewValue) > 0)
                {
                    // Only a forward step from a non-zero year focuses December 31; a backward
                    // step, or the first set from 0, focuses January 1.
                    if (((int)e.NewValue) > ((int)e.OldValue) && ((int)e.OldValue) != 0)
                    {
                        FocusedDate = new DateTime(((int)e.NewValue), 12, 31);
                    }
                    else
                    {
                        FocusedDate = new DateTime(((int)e.NewValue), 1, 1);
                    }
                }
                else
                {
                    FocusedDate = new DateTime(DateTime.Today.Year, 1, 1);
                }

            }


            // Restyles the cells after the focus has moved to the new year.
            ApplyColoredDatesTemplate(this);
        }

        public IEnumerable<IColoredDateItem> ColoredDates
        {
            get
            {
                return (IEnumerable<IColoredDateItem>)GetValue(ColoredDatesProperty);
            }
            set
            {
                SetValue(ColoredDatesProperty, value);
            }
        }

        private static void OnColoredDatesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HolidayDateNavigator)d).OnColoredDatesChanged(e);
        }

        private void OnColoredDatesChanged(DependencyPropertyChangedEventArgs e)
        {
            // Collections that raise INotifyCollectionChanged are tracked so that adds and removes
            // restyle the cells. The old collection is unhooked first so a replaced collection no
            // longer triggers restyling. A plain IEnumerable is only picked up on replacement, on
            // a year change, or through the public ApplyColoredDatesTemplate.
            var oldValue = e.OldValue as INotifyCollectionChanged;
            var newValue = e.NewValue as INotifyCollectionChanged;
            if (oldValue != null)
            {
                oldValue.CollectionChanged -= OnColoredDatesCollectionChanged;
            }

            if (newValue != null)
            {
                newValue.CollectionChanged += OnColoredDatesCollectionChanged;
            }

            ApplyColoredDatesTemplate(this);
        }

        private void OnColoredDatesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ApplyColoredDatesTemplate(this);
        }

        public ICommand DateDoubleClickCommand
        {
            get
            {
                return (ICommand)GetValue(DateDoubleClickCommandProperty);
            }
            set
            {
                SetValue(DateDoubleClickCommandProperty, value);
            }
        }

        /// <summary>
        /// Restyles the whole control on request, e.g. after an item's date or color changes in
        /// place, which raises no collection notification.
        /// </summary>
        public void ApplyColoredDatesTemplate()
        {
            ApplyColoredDatesTemplate(this);
        }

        protected override void OnCalendarButtonClick(object sender, DateNavigatorCalendarButtonClickEventArgs e)
        {
            // The base handler runs first; the command then receives the click event args as its
            // parameter, but only while the double-click flag is set and CanExecute allows it.
            base.OnCalendarButtonClick(sender, e);

            if (leftMouseButtonDoubleClicked)
            {
                if (DateDoubleClickCommand != null && DateDoubleClickCommand.CanExecute(e))
                {
                    DateDoubleClickCommand.Execute(e);
                }
            }
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Only the left button marks a double-click; other buttons leave the flag as it is.
            if (e.ChangedButton == MouseButton.Left)
            {
                leftMouseButtonDoubleClicked = true;
            }

            base.OnPreviewMouseDoubleClick(e);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Any press clears the flag, whatever the button, so a later single click does not run
            // the double-click command.
            leftMouseButtonDoubleClicked = false;

            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// Walks the visual tree depth-first without recursion, using a stack of pairs: a node and
        /// the index of its next child to visit.
        /// </summary>
        private void ApplyColoredDatesTemplate(DependencyObject tree)
        {
            if (ColoredDates != null)
            {
                var stack = new Stack<Tuple<DependencyObject, int>>();
                stack.Push(Tuple.Create(tree, 0));

                while (stack.Count() > 0)
                {
                    var topNode = stack.Pop();
                    DependencyObject node = topNode.Item1;
                    var siblingIndex = topNode.Item2;

                    // Cell buttons end the descent, so their own children are never visited; only
                    // cells in Month view are styled.
                    var cellButton = node as DateNavigatorCalendarCellButton;
                    if (cellButton != null)
                    {
                        if (cellButton.CalendarView == DateNavigatorCalendarView.Month)
                        {
                            // The cell's template must contain PART_Content, whereas a missing
                            // PART_SpecialDate border only skips the styling below.
                            var content = ((DateNavigatorCalendarCellButtonContent) (cellButton.Template.FindName("PART_Content", cellButton)));

                            var specialDate = (Border)(content.Template.FindName("PART_SpecialDate",
                                content));

                            DateTime date = DateNavigatorCalendar.GetDateTime(node);

                            // An item matches by exact DateTime equality, or by month and day
                            // alone when it is repetitive, so a repetitive item marks that day in
                            // every year; the first match in collection order wins.
                            var item = ColoredDates.Where(p => p.ColoredDate == date || (p.ColoredDate.Month == date.Month && p.ColoredDate.Day == date.Day && p.Repetitive)).FirstOrDefault();

                            if (item != null)
                            {
                                if (specialDate != null)
                                {
                                    cellButton.FontWeight = FontWeights.Bold;
                                    specialDate.Background = item.Color;
                                    specialDate.Visibility = Visibility.Visible;

                                    // Repetitive items get a black border 2 units thick, and
                                    // one-off dates get none.
                                    if (item.Repetitive)
                                    {
                                        specialDate.BorderBrush = Brushes.Black;
                                        specialDate.BorderThickness = new Thickness(2);
                                    }
                                    else
                                    {
                                        specialDate.BorderThickness = new Thickness(0);
                                    }
                                }
                            }
                            else
                            {
                                // Unmatched cells are reset fully, so a highlight applied on an
                                // earlier pass, for a date no longer in the collection, is
                                // cleared.
                                if (specialDate != null)
                                {
                                    specialDate.BorderThickness = new Thickness(0);
                                    specialDate.BorderBrush = Brushes.Transparent;
                                    specialDate.Background = Brushes.White;
                                    specialDate.Visibility = Visibility.Collapsed;

                                    DateTime today = DateTime.Today;

                                    // Today gets a silver background only when no item colors it,
                                    // so a colored item takes precedence over the today marker.
                                    if ((date.Year == today.Year) && (date.Month == today.Month) &&
                                        (date.Day == today.Day))
                                    {
                                        specialDate.Background = Brushes.Silver;
                                        specialDate.Visibility = Visibility.Visible;
                                    }
                                }
                            }
                        }

                    }
                    else if (siblingIndex < VisualTreeHelper.GetChildrenCount(node))
                    {
                        // The parent is pushed back with the next index before its child, so the
                        // child's subtree finishes before the next sibling; a node whose index
                        // reaches its child count is simply dropped.
                        stack.Push(Tuple.Create(node, siblingIndex + 1));
                        stack.Push(Tuple.Create(VisualTreeHelper.GetChild(node, siblingIndex), 0));
                    }
                }
            }
        }
    }

}
