/*
 * Keeps a list of selected weekdays in step with one DayOfWeekViewModel per day. A new
 * SelectedDays value sets each view model's IsSelected, and any IsSelected change rebuilds
 * SelectedDays from the view models. FirstDayOfWeek recomputes each view model's Order and
 * re-sorts the CollectionViewSource by it. Short day names live in a static array shared by every
 * instance and reloaded when the application language changes.
 */
using AlbeLix.Helper;
using AlbeLix.ViewModels;
using AbDefault;
using AbLanguage;
using AbLanguage.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace EasyBackup.View.Controls
{
    /// <summary>
    /// Interaction logic for DayOfWeekPickerControl.xaml
    /// </summary>
    public partial class DayOfWeekPickerControl : UserControl
    {
        /// <summary>
        /// Indexed by (int)DayOfWeek, which matches AbbreviatedDayNames starting at Sunday; it is
        /// null until InitializeWeekDays first runs, and GetAbbreviatedDayName throws before then.
        /// </summary>
        private static string[] _abbreviatedDayNames;
        public static readonly DependencyProperty FirstDayOfWeekProperty =
            DependencyProperty.Register("FirstDayOfWeek", typeof(DayOfWeek), typeof(DayOfWeekPickerControl), new FrameworkPropertyMetadata(DayOfWeek.Monday, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFirstDayOfWeekChanged));

        public static readonly DependencyProperty SelectedDaysProperty =
            DependencyProperty.Register("SelectedDays", typeof(List<DayOfWeek>), typeof(DayOfWeekPickerControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedDaysChanged));

        public DayOfWeek FirstDayOfWeek
        {
            get
            {
                return (DayOfWeek)GetValue(FirstDayOfWeekProperty);
            }
            set
            {
                SetValue(FirstDayOfWeekProperty, value);
            }
        }

        public List<DayOfWeek> SelectedDays
        {
            get
            {
                return (List<DayOfWeek>)GetValue(SelectedDaysProperty);
            }
            set
            {
                SetValue(SelectedDaysProperty, value);
            }
        }

        public List<DayOfWeekViewModel> DayOfWeekViewModels { get; private set; }
        public CollectionViewSource DayOfWeekViewModelsSource { get; private set; }

        public DayOfWeekPickerControl()
        {
            // In the designer the constructor stops before InitializeComponent, leaving the view
            // models and collection source null.
            if (DebugHelper.IsDesignTime())
            {
                return;
            }

            // Runs before InitializeComponent because callbacks such as OnFirstDayOfWeekChanged
            // iterate DayOfWeekViewModels, and neither property raises change notification.
            InitializeWeekDays();
            InitializeComponent();
            
            // Follows the language only while shown, so a closed view's control can be collected.
            Loaded += (s, e) => AbstractApplication.Language.LanguageChanged += LanguageChanged;
            Unloaded += (s, e) => AbstractApplication.Language.LanguageChanged -= LanguageChanged;
        }

        public static string GetAbbreviatedDayName(DayOfWeek dayOfWeek)
        {
            return _abbreviatedDayNames[(int)dayOfWeek];
        }
        
        private static void OnFirstDayOfWeekChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as DayOfWeekPickerControl;
            if (control != null)
            {
                foreach (var dayOfWeekViewModel in control.DayOfWeekViewModels)
                {
                    dayOfWeekViewModel.UpdateFirstDayOfTheWeek(control.FirstDayOfWeek);
                }

                // Refresh reapplies the sort on Order so the display follows the new first day.
                control.DayOfWeekViewModelsSource.View.Refresh();
            }
        }

        private static void OnSelectedDaysChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as DayOfWeekPickerControl;
            if (control != null)
            {
                List<DayOfWeek> selectedDays = e.NewValue as List<DayOfWeek>;

                // A null value leaves every IsSelected flag as it was.
                if (selectedDays != null)
                {
                    foreach (var dayOfWeekViewModel in control.DayOfWeekViewModels)
                    {
                        dayOfWeekViewModel.IsSelected = selectedDays.Contains(dayOfWeekViewModel.DayOfWeek);
                    }
                }
            }
        }

        private void UpdateSelectedDays()
        {
            // Assigns a new list each time instead of changing the old one, so two-way bindings
            // receive a new value.
            this.SelectedDays = DayOfWeekViewModels.Where(x => x.IsSelected).Select(y => y.DayOfWeek).ToList();
        }

        private void LanguageChanged(LanguageMeta newLanguage)
        {
            // Reads the names from the application's current language, not from newLanguage, then
            // lets each view model fetch its name again.
            _abbreviatedDayNames = AbstractApplication.Language.SelectedLanguage.CultureInfo.DateTimeFormat.AbbreviatedDayNames;

            foreach(var viewmodel in DayOfWeekViewModels)
            {
                viewmodel.RefreshLanguage();
            }
        }

        private void InitializeWeekDays(Dictionary<DayOfWeek, bool> dayOfWeeks = null)
        {
            _abbreviatedDayNames = AbstractApplication.Language.SelectedLanguage.CultureInfo.DateTimeFormat.AbbreviatedDayNames;
            var dayOfWeekViewModels = new List<DayOfWeekViewModel>();

            // Only the dictionary's keys are used: each view model starts unselected whatever bool
            // its day maps to.
            if (dayOfWeeks == null)
            {
                dayOfWeeks = new Dictionary<DayOfWeek, bool>();
                foreach(var dayOfWeek in (DayOfWeek[])Enum.GetValues(typeof(DayOfWeek)))
                {
                    dayOfWeeks.Add(dayOfWeek, false);
                }
            }

            foreach (DayOfWeek dayOfWeek in dayOfWeeks.Keys)
            {
                var dayOfWeekViewModel = new DayOfWeekViewModel(dayOfWeek, false);
                // Uses FirstDayOfWeek's current value, which is the Monday default when this runs
                // from the constructor.
                dayOfWeekViewModel.UpdateFirstDayOfTheWeek(this.FirstDayOfWeek);
                dayOfWeekViewModel.PropertyChanged += OnWeekDayViewModelChanged;
                dayOfWeekViewModels.Add(dayOfWeekViewModel);
            }

            this.DayOfWeekViewModels = dayOfWeekViewModels;
            DayOfWeekViewModelsSource = new CollectionViewSource
            {
                Source = DayOfWeekViewModels,
                SortDescriptions = { new SortDescription("Order", ListSortDirection.Ascending) }
            };
        }

        private void OnWeekDayViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsSelected"))
            {
                this.UpdateSelectedDays();
            }
        }
    }
}
