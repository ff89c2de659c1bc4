/*
 * Edits an existing patient or creates a new one, chosen by the operation in the navigation
 * parameter. Prepare must run before Initialize, because it stores the operation, patient id and
 * search query that Initialize reads. For Add, the name fields are prefilled from the search
 * query. Otherwise the patient is loaded from the cache into the bound properties. The save
 * command validates the input, builds a Patient, saves it through the operation service and closes
 * this screen with the patient as its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Common.Models.UserInteraction;
using ValnoRo.Core.Common.Models.ViewModelParameters;
using ValnoRo.Core.Helpers;
using ValnoRo.Core.Unit.Patients.Entities;
using ValnoRo.Core.Unit.Patients.Models;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;
using ValnoRo.Core.ViewModels.Abstract;
using MvvmCross.Commands;

namespace ValnoRo.Core.ViewModels
{
    public class EditPatientViewModel : BaseViewModel
    {
        private readonly IPatientCacheService _patientCacheService;
        private readonly IPatientOperationService _patientOperationService;

        private Operation _operation;

        private string _patientId;

        private string _searchQuery;
        
        public override string Title => GetText("PatientTitle");
        
        public EditPatientViewModel(IPatientCacheService patientCacheService, IPatientOperationService patientOperationService)
        {
            _patientCacheService    = patientCacheService;
            _patientOperationService    = patientOperationService;
        }

        /// <summary>
        /// Deserializes the parameter into PatientViewModelParameter and keeps its fields for
        /// Initialize and for saving.
        /// </summary>
        public override void Prepare(ViewModelParameter parameter)
        {
            base.Prepare(parameter);

            var patientParameter    = parameter.Deserialize<PatientViewModelParameter>();
            
            _operation          = patientParameter.Operation;
            _patientId          = patientParameter.Id;
            _searchQuery        = patientParameter.SearchQuery;
        }

        public override async Task Initialize()
        {
            // Adding loads nothing from the cache, so all fields start empty except the names
            // taken from the search query.
            if (_operation == Operation.Add)
            {
                ParseSearchQuery();
                return;
            }

            // If the cache has no patient for this id, the return leaves every field at its
            // default value.
            await ServerCommandWrapperService.ServerCommandWrapperParallel(async () =>
            {
                var patient = await _patientCacheService.GetPatient(_patientId);
                
                if (patient == null) 
                    return;
            
                LastName    = patient.LastName;
                Name        = patient.Name;
                PaternalName    = patient.PaternalName;
                Birthday        = patient.Birthday;
                Gender          = patient.Gender;
                // The phone is shown without its code, and saving adds the code back with
                // RawPhoneNumberWithCode.
                Phone           = patient.Phone.PhoneNumberWithoutCode();
                Email               = patient.Email;
                Comment             = patient.Comment;
            });
            

        }

        /// <summary>
        /// Splits the query on spaces and passes the first three parts through GetFirstUpperCase.
        /// The first becomes LastName, the second Name and the third PaternalName, and any further
        /// parts are ignored. For example, "smith john paul extra" fills all three fields and drops
        /// "extra". A null or empty query leaves the fields unchanged.
        /// </summary>
        private void ParseSearchQuery()
        {
            if (string.IsNullOrEmpty(_searchQuery))
                return;

            var nameParts = _searchQuery.Split(' ');
            
            if (!nameParts.Any())
                return;
            
            for (var i = 0; i < nameParts.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        LastName = nameParts[i].GetFirstUpperCase();
                        continue;
                    case 1:
                        Name = nameParts[i].GetFirstUpperCase();
                        continue;
                    case 2:
                        PaternalName = nameParts[i].GetFirstUpperCase();
                        continue;
                    default:
                        continue;
                }
            }
        }

        private IMvxAsyncCommand _selectGenderCommand;

        /// <summary>
        /// Shows a two-item selector whose items carry Id 0 and 1 and the commands that set Gender.
        /// The callback passes the chosen item to MakeChoose.
        /// </summary>
        public IMvxAsyncCommand SelectGenderCommand => _selectGenderCommand ?? (_selectGenderCommand = new MvxAsyncCommand(async () =>
        {
            var listItems = new List<SelectorItem>
            {
                new SelectorItem{Text = GetText("MaleGenderString"), Id = 0, Command = MaleGenderCommand},
                new SelectorItem{Text = GetText("FemaleGenderString"), Id = 1, Command = FemaleGenderCommand}
            };

            UserInteractionService.Selector(
                listItems, 
                selector => MakeChoose(selector, null), 
                GetText("ChooseActionString"), 
                GetText("CancelString"));
        }));

        private IMvxCommand _maleGenderCommand;

        /// <summary>
        /// Typed as ICommand so it can be placed in SelectorItem.Command, and kept private because
        /// only the gender selector uses it.
        /// </summary>
        private System.Windows.Input.ICommand MaleGenderCommand => _maleGenderCommand ?? (_maleGenderCommand = new MvxCommand(() =>
        {
            Gender = Gender.Male;
        }));
        
        private IMvxCommand _femaleGenderCommand;

        private System.Windows.Input.ICommand FemaleGenderCommand => _femaleGenderCommand ?? (_femaleGenderCommand = new MvxCommand(() =>
        {
            Gender = Gender.Female;
        }));
        
        private string _lastName;

        public string LastName
        {
            get => _lastName;
            set => SetProperty(ref _lastName, value);
        }
        
        private string _name;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        
        private string _paternalName;

        public string PaternalName
        {
            get => _paternalName;
            set => SetProperty(ref _paternalName, value);
        }
        
        private DateTime? _birthday;

        public DateTime? Birthday
        {
            get => _birthday;
            set => SetProperty(ref _birthday, value);
        }
        
        private Gender _gender;

        public Gender Gender
        {
            get => _gender;
            set => SetProperty(ref _gender, value);
        }
        
        private string _phone;

        public string Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }
        
        private string _email;

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }
        
        private string _comment;

        public string Comment
        {
            get => _comment;
            set => SetProperty(ref _comment, value);
        }

        private IMvxAsyncCommand _savePatientCommand;
        
        /// <summary>
        /// The checks run in this order: last name, name, gender, birthday present, birthday valid,
        /// then email. The first check that fails shows one alert and stops the save. Email is
        /// checked only when it is not empty, so it is optional.
        /// </summary>
        public IMvxAsyncCommand SavePatientCommand => _savePatientCommand ?? (_savePatientCommand = new MvxAsyncCommand(async () =>
        {
            if (string.IsNullOrWhiteSpace(LastName))
            {
                await AsyncAlertFromResources("EmptyLastNameErrorText", string.Empty);
                return;
            }

            if (string.IsNullOrWhiteSpace(Name))
            {
                await AsyncAlertFromResources("EmptyNameErrorText", string.Empty);
                return;
            }

            if (Gender == Gender.Unknown)
            {
                await AsyncAlertFromResources("ChooseGenderErrorText", string.Empty);
                return;
            }
            
            if (Birthday == null)
            {
                await AsyncAlertFromResources("SelectBirthdayDateErrorText", string.Empty);
                return;
            }

            if (!Birthday.IsValidBirthday())
            {
                await AsyncAlertFromResources("InvalidBirthdayDateErrorText", string.Empty);
                return;
            }
            
            if (!string.IsNullOrEmpty(Email) && !Email.IsValidEmail())
            {
                await AsyncAlertFromResources("Patient.InvalidEmail.Error", string.Empty);
                return;
            }

            await ServerCommandWrapperService.ServerCommandWrapperWithBusy(async () =>
            {
                var patient = new Patient
                {
                    Id              = _patientId,
                    PaternalName    = PaternalName,
                    LastName        = LastName,
                    Name            = Name,
                    Gender          = Gender,
                    Birthday        = Birthday,
                    Email           = Email,
                    Phone           = Phone.RawPhoneNumberWithCode(),
                    Comment         = Comment
                };

                // In Add mode every save attempt gets a new GUID, because _operation stays Add. A
                // retry after a failed save therefore sends a different id.
                if (_operation == Operation.Add)
                {
                    _patientId      = Guid.NewGuid().ToString();
                    patient.Id      = _patientId;
                }

                var saveResult = await _patientOperationService.SavePatient(patient);

                // When saving fails the error alert is shown and the screen stays with the input.
                if (!saveResult.OperationSucceeded)
                {
                    await AsyncAlertFromResources(saveResult.Result, string.Empty);
                    return;
                }
                
                // The saved patient object goes back to the caller as the navigation result.
                await NavigationService.Close(this, new ViewModelResult(patient));
            });
        }));
    }
}
