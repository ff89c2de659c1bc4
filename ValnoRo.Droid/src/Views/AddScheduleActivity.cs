/*
 * Lets the user set the start and end times of a schedule entry on the day held by the view model.
 * Tapping either date field opens a 24-hour time picker. The picked hour and minute are added to
 * that day's midnight and written to FromDateTime or ToDateTime. The save menu item, retitled with
 * the translated Done text, runs SaveScheduleCommand. The click handlers are attached in OnCreate
 * after the views are found and removed in OnDestroy.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using ValnoRo.Core.Resources;
using ValnoRo.Core.ViewModels.Profile;
using ValnoRo.Droid.Views.Abstract;

namespace ValnoRo.Droid.Views
{
    [Activity(Label = "", Theme = "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddScheduleActivity : BaseScrollToolbarActivity<AddScheduleViewModel>
	{
		private TextView _dateFrom;
		private TextView _dateTo;
		/// <summary>
		/// Midnight of the day a picker was opened for; the matching callback adds the picked time
		/// to it.
		/// </summary>
		private DateTime _date;

		protected override int LayoutId => Resource.Layout.activity_add_schedule;

		protected override int MenuId => Resource.Menu.SaveMenu;

		protected override void OnCreate(Bundle savedInstanceState)
		{
            base.OnCreate(savedInstanceState);
            FindViews();
            InitHandlers();
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            var saveMenuItem = menu.FindItem(Resource.Id.action_save);

            if (saveMenuItem != null)
                saveMenuItem.SetTitle(Translator.GetText(nameof(Translator.DoneTitle)));

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_save)
            {
                ViewModel?.SaveScheduleCommand?.Execute(null);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

		private void FindViews()
		{
			_dateFrom = FindViewById<TextView>(Resource.Id.tvDateFrom);
			_dateTo = FindViewById<TextView>(Resource.Id.tvDateTo);
		}

		private void InitHandlers()
		{
			_dateFrom.Click += PickDateFrom;
			_dateTo.Click += PickDateTo;
        }
        
		private void PickDateTo(object sender, EventArgs e)
		{
			// Uses today when the view model has no Day. .Date drops any time part, so picking
			// 14:30 gives 14:30 on that day.
			_date = (ViewModel.Day ?? DateTime.Today).Date;
			// The picker always opens at 00:00, not at the currently stored time.
			var dialog = new TimePickerDialog(this, DateToPicked, 0, 0, true);
			dialog.Show();
		}

        private void DateFromPicked(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			ViewModel.FromDateTime = _date.AddHours(e.HourOfDay).AddMinutes(e.Minute);
		}

		private void PickDateFrom(object sender, System.EventArgs e)
		{
			_date = (ViewModel.Day ?? DateTime.Today).Date;
			var dialog = new TimePickerDialog(this, DateFromPicked, 0, 0, true);
			dialog.Show();
		}

		private void DateToPicked(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			ViewModel.ToDateTime = _date.AddHours(e.HourOfDay).AddMinutes(e.Minute);
		}

		protected override void OnDestroy()
		{
            base.OnDestroy();
            _dateFrom.Click -= PickDateFrom;
			_dateTo.Click -= PickDateTo;
        }
	}
}
