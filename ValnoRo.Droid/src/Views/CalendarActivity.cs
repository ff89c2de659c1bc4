/*
 * Shows a month grid of days: the view model's day items feed a CalendarAdapter inside a GridView,
 * and the view model's current date sets the heading. A tapped day goes back to the view model's
 * SelectionChangedCommand. The views are looked up before the bindings are applied, because
 * applying them can write CurrentDate, whose setter needs the heading's TextView.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using ValnoRo.Core.Unit.Calendar.Models;
using ValnoRo.Core.ViewModels.Profile;
using ValnoRo.Droid.Adapters;
using ValnoRo.Droid.Views.Abstract;

namespace ValnoRo.Droid.Views
{
    /// <summary>
    /// Month grid of the work schedule through CalendarAdapter. A tapped day goes to the view
    /// model's SelectionChangedCommand; the arrows of the layout page the months.
    /// </summary>
    [Activity(Label = "", Theme = "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CalendarActivity : BaseScrollToolbarActivity<CalendarViewModel>
    {
        private GridView _gridView;
        private TextView _tvDate;
        private CalendarAdapter _adapter;
        private DateTime _currentDate;

        protected override int LayoutId => Resource.Layout.activity_calendar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _gridView = FindViewById<GridView>(Resource.Id.cvWorkCalendar);
            _tvDate = FindViewById<TextView>(Resource.Id.tvDate);

            // Each cell of the grid is inflated from item_calendar_day.
            _adapter = new CalendarAdapter(this) { ItemTemplateId = Resource.Layout.item_calendar_day };
            _gridView.Adapter = _adapter;
            // Unsubscribed again in OnDestroy.
            _gridView.ItemClick += DayClicked;

            var set = this.CreateBindingSet<CalendarActivity, CalendarViewModel>();
            // Both bindings go through vm.Calendar.Calendar, so the grid and the heading follow
            // the same calendar object.
            set.Bind(_adapter).For(a => a.ItemsSource).To(vm => vm.Calendar.Calendar.ItemsSource);
            set.Bind(this).For(v => v.CurrentDate).To(vm => vm.Calendar.Calendar.CurrentDate);
            set.Apply();
        }

        /// <summary>
        /// Shown as month and year above the grid, for example "March 2024".
        /// </summary>
        public DateTime CurrentDate
        {
            get => _currentDate;
            set
            {
                _currentDate = value;
                // The month name depends on the current culture, so the heading is only English
                // under an English culture.
                _tvDate.Text = value.ToString("MMMM yyyy");
            }
        }

        private void DayClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Any item that is not a CalendarDayPOCO, and any click while ViewModel or its command
            // is null, is ignored.
            var day = _adapter.GetRawItem(e.Position) as CalendarDayPOCO;
            if (day != null)
                ViewModel?.SelectionChangedCommand?.Execute(day);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Detaches the handler so the grid no longer calls DayClicked on the destroyed
            // activity.
            _gridView.ItemClick -= DayClicked;
        }
    }
}
