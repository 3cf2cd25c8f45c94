/*
 * Drives the user registration form. Each field is a ValidatableObject<string> whose rules are
 * attached once in the constructor, and per-field commands let the view check a single field.
 * CreateUser validates the required fields, then loads the whole users collection from Cloud
 * Firestore. It refuses the entry if its email or mobile number is already stored, and otherwise
 * adds a new User document. Duplicates and errors are reported through AlertPopup, and a
 * successful write clears the form.
 */
using VELROREL.Model;
using Plugin.CloudFirestore;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using VELROREL.Views;

namespace VELROREL.ViewModels
{
    public class RegisterPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Set to true at the start of every CreateUser run and not changed anywhere else in this
        /// class.
        /// </summary>
        private bool _isValid;
        private ValidatableObject<string> _name;
        /// <summary>
        /// No rule is added for this field and Validate skips it, so an empty picture never blocks
        /// registration.
        /// </summary>
        private ValidatableObject<string> _profilePicture;
        private ValidatableObject<string> _mobileNo;
        private ValidatableObject<string> _email;
        private ValidatableObject<string> _address;
        private ValidatableObject<string> _password;
        public bool IsValid
        {
            get => _isValid;
            set => SetProperty(ref _isValid, value);

        }

        public ValidatableObject<string> Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public ValidatableObject<string> ProfilePicture
        {
            get => _profilePicture;
            set => SetProperty(ref _profilePicture, value);
        }


        public ValidatableObject<string> MobileNo
        {

            get => _mobileNo;
            set => SetProperty(ref _mobileNo, value);

        }

        public ValidatableObject<string> Email
        {

            get => _email;
            set => SetProperty(ref _email, value);

        }
        public ValidatableObject<string> Address
        {

            get => _address;
            set => SetProperty(ref _address, value);

        }
        public ValidatableObject<string> Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        /// <summary>
        /// Adds to each field's Validations, so the fields must already be built; the constructor
        /// calls it last for that reason.
        /// </summary>
        private void AddValidations()
        {
            _name.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "User name is required." });

            _mobileNo.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Mobile number is required." });

            _email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Email is required." });

            _address.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Address is required." });

            _password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Password is required." });

        }
        /// <summary>
        /// Each read of these properties builds a new Command; running it checks one field and
        /// discards the returned bool.
        /// </summary>
        public ICommand ValidateNameCommand => new Command(() => ValidateName());
        public ICommand ValidateMobileNoCommand => new Command(() => ValidateMobileNo());
        public ICommand ValidateEmailCommand => new Command(() => ValidateEmail());
        public ICommand ValidateAddressCommand => new Command(() => ValidateAddress());
        public ICommand ValidatePasswordCommand => new Command(() => ValidatePassword());
        private bool ValidateName()
        {
            return _name.Validate();
        }

        private bool ValidateMobileNo()
        {
            return _mobileNo.Validate();
        }

        private bool ValidateEmail()
        {
            return _email.Validate();
        }
        private bool ValidateAddress()
        {
            return _address.Validate();
        }

        private bool ValidatePassword()
        {
            return _password.Validate();
        }

        /// <summary>
        /// All five checks run before the results are combined, so every field's messages are
        /// refreshed in one pass; joining the calls with &amp;&amp; would stop at the first failing
        /// field.
        /// </summary>
        private bool Validate()
        {
            bool isValidName = ValidateName();
            bool isValidMobileNo = ValidateMobileNo();
            bool isValidEmail = ValidateEmail();
            bool isValidAddress = ValidateAddress();
            bool isValidPassword = ValidatePassword();
            return isValidName && isValidMobileNo && isValidEmail && isValidAddress && isValidPassword;
        }
        public RegisterPageViewModel(INavigationService navigation)
       : base(navigation)
        {
            Title = "Register User";
            _name = new ValidatableObject<string>(navigation);
            _profilePicture = new ValidatableObject<string>(navigation);
            _mobileNo = new ValidatableObject<string>(navigation);
            _email = new ValidatableObject<string>(navigation);
            _address = new ValidatableObject<string>(navigation);
            _password = new ValidatableObject<string>(navigation);
            AddValidations();

        }
        public ICommand CreateUser => new Command(async () =>
        {
            IsValid = true;
            if (Validate())
            {
                try
                {
                    var msg = string.Empty;
                    // The query, duplicate check and write start on a thread-pool thread rather
                    // than the UI thread.
                    await Task.Run(async () =>
                    {
                        // Every user document is downloaded and compared in memory; both lookups
                        // below use this one snapshot.
                        IQuerySnapshot userSnap = await CrossCloudFirestore.Current
                                  .Instance
                                  .GetCollection(User.CollectionPath)
                                  .GetDocumentsAsync();
                        User userWithEmail = userSnap.ToObjects<User>().FirstOrDefault(c => c.Email == this.Email.Value);
                        User userWithMobileNo = userSnap.ToObjects<User>().FirstOrDefault(c => c.MobileNo == this.MobileNo.Value);
                        // msg collects both problems: if the email and the mobile number are both
                        // taken, the popup shows two lines.
                        if (userWithEmail != null)
                        {
                            msg = "This email is already exists.\n";
                        }
                        if (userWithMobileNo != null)
                        {
                            msg += "This mobile no. is already exists.\n";
                        }

                        // Any duplicate stops here, and no document is written.
                        if (msg.Length > 0)
                        {
                           await PopupNavigation.Instance.PushAsync(new AlertPopup("E", msg), true);
                        }
                        else
                        {
                            // UserId is not set here, Role keeps its "User" default, and IsActive
                            // stays false.
                            var user = new User()
                            {
                                Name = this.Name.Value,
                                MobileNo = this.MobileNo.Value,
                                Email = this.Email.Value,
                                Address = this.Address.Value,
                                Password = this.Password.Value,
                                ProfilePicture = this.ProfilePicture.Value
                            };
                            // A write failure arrives as the callback's error argument and is
                            // shown in a popup there, not through the catch block below; on
                            // success the form is cleared.
                            CrossCloudFirestore.Current.Instance.GetCollection(User.CollectionPath).AddDocument(user, (error) =>
                            {
                                if (error == null)
                                {
                                    ClearPage();
                                }
                                else
                                    PopupNavigation.Instance.PushAsync(new AlertPopup("E", error.Message));

                            });
                        }
                    });
                }
                catch (Exception e)
                {
                    // Reached for exceptions from the query or the duplicate popup, which the
                    // awaited Task.Run rethrows here.
                    Console.WriteLine("Error: {0}", e.Message);
                    await PopupNavigation.Instance.PushAsync(new AlertPopup("E", e.Message));
                }
            }
        });


        /// <summary>
        /// Runs only from the AddDocument success callback; it blanks each field's Value,
        /// ProfilePicture included.
        /// </summary>
        private void ClearPage()
        {
            Name.Value = "";
            ProfilePicture.Value = "";
            MobileNo.Value = "";
            Email.Value = "";
            Address.Value = "";
            Password.Value = "";

        }
    }
}
