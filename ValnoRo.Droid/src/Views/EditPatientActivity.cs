/*
 * Edits a patient through EditPatientViewModel, with a save item in the menu and a date picker for
 * the birthday. OnCreate lets the base class set up first, then finds the date row and attaches
 * its click handler, so FindViews must run before InitHandlers. Tapping the row opens a
 * DatePickerDialog, and the chosen date is written to ViewModel.Birthday. The save item runs
 * SavePatientCommand.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Views;
using ValnoRo.Core.Resources;
using ValnoRo.Core.ViewModels;
using ValnoRo.Droid.Views.Abstract;

namespace ValnoRo.Droid.Views
{
    [Activity(Label = "", Theme = "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EditPatientActivity : BaseScrollToolbarActivity<EditPatientViewModel>
    {
        private ConstraintLayout _dateOfBirthLayout;

        protected override int LayoutId => Resource.Layout.activity_edit_patient;
        protected override int MenuId => Resource.Menu.SaveMenu;

        /// <summary>
        /// Relabels the shared save menu item as Done.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            var saveMenuItem = menu.FindItem(Resource.Id.action_save);

            // FindItem gives null when the menu lacks this item, so the title is set only when the
            // item is present.
            if (saveMenuItem != null)
                saveMenuItem.SetTitle(Translator.GetText(nameof(Translator.DoneTitle)));

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_save)
            {
                // If the view model or the command is null, nothing runs, but the tap is still
                // reported as handled.
                ViewModel?.SavePatientCommand?.Execute();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base call comes first so the layout is in place before FindViewById looks up the
            // date row.
            base.OnCreate(savedInstanceState);
            FindViews();
            InitHandlers();
        }

        private void FindViews()
        {
            _dateOfBirthLayout = FindViewById<ConstraintLayout>(Resource.Id.clDate);
        }

        private void InitHandlers()
        {
            _dateOfBirthLayout.Click += DateOfBirthClick;
        }

        /// <summary>
        /// The picker opens on the stored birthday, or on today when none is set.
        /// </summary>
        private void DateOfBirthClick(object sender, EventArgs e)
        {
            var defDate = DateTime.Today;
            if (ViewModel.Birthday.HasValue)
                defDate = ViewModel.Birthday.Value;

            // DatePickerDialog months are zero-based, so March (3) is passed as 2.
            DatePickerDialog dialog = new DatePickerDialog(this, DateSet, defDate.Year, defDate.Month - 1,
                defDate.Day);

            // The title text comes from Translator under the BirthDayString key.
            dialog.SetTitle(Translator.GetText(nameof(Translator.BirthDayString)));
            dialog.Show();
        }

        /// <summary>
        /// The stored date also becomes the starting date the next time the picker opens.
        /// </summary>
        private void DateSet(object sender, DatePickerDialog.DateSetEventArgs args)
        {
            // Whatever date the picker returns is stored without range checks.
            ViewModel.Birthday = args.Date;
        }
    }
}
