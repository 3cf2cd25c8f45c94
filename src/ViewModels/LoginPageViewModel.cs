/*
 * Logs a user in by first checking that both fields are filled in. It then queries the Firestore
 * users collection for a document whose Email and Password equal the entered values. If an active
 * match is found, it replaces the local user record, copies the user's id, name and role into
 * App's static fields and switches the main page to the user shell. An inactive match shows a
 * warning popup, and no match shows the inline common message. Each per-field command hides that
 * message and revalidates a single field.
 */
using VELROREL.Model;
using VELROREL.Views;
using HFPSdb;
using Plugin.CloudFirestore;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace VELROREL.ViewModels
{
    public class LoginPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Set to true at the start of each login attempt, and set to false only when field
        /// validation fails.
        /// </summary>
        private bool _isValid;
        private string _commonMessage;
        private bool _isVisibleCommonMessage;
        private ValidatableObject<string> _userName;
        private ValidatableObject<string> _password;
        public bool IsValid
        {
            get { return _isValid; }
            set { SetProperty(ref _isValid, value); }
        }
        public string CommonMessage
        {
            get { return _commonMessage; }
            set { SetProperty(ref _commonMessage, value); }
        }
        public bool IsVisibleCommonMessage
        {
            get { return _isVisibleCommonMessage; }
            set { SetProperty(ref _isVisibleCommonMessage, value); }
        }
        public ValidatableObject<string> UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }
        public ValidatableObject<string> Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }
        /// <summary>
        /// Each field gets one not-null-or-empty rule. The constructor calls this once, after both
        /// fields exist.
        /// </summary>
        private void AddValidations()
        {
            _userName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Email is required." });
            _password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Password is required." });
        }
        /// <summary>
        /// Both checks run before they are combined. A direct &amp;&amp; would skip the password
        /// check whenever the user name fails, leaving its message stale.
        /// </summary>
        private bool Validate()
        {

            var isValidUser = ValidateUserName();
            var isValidPassword = ValidatePassword();

            return isValidUser && isValidPassword;
        }
        private bool ValidateUserName()
        {

            return _userName.Validate();
        }
        private bool ValidatePassword()
        {

            return _password.Validate();
        }

        public ICommand ValidateUserNameCommand => new Command(() =>
        {
            // Hiding the common message as soon as either field is validated again clears the
            // failed-login banner while the user edits.
            if (IsVisibleCommonMessage)
            { IsVisibleCommonMessage = false; }
            ValidateUserName();
        });
        public ICommand ValidatePasswordCommand => new Command(() =>
        {
            if (IsVisibleCommonMessage)
            { IsVisibleCommonMessage = false; }
            ValidatePassword();
        });
       
        public LoginPageViewModel(INavigationService navigation) : base(navigation)
        {
            Title = "Login User";
            IsVisibleCommonMessage = false;
            _userName = new ValidatableObject<string>(navigation);
            _password = new ValidatableObject<string>(navigation);
            // Must run after both ValidatableObjects are created, because it adds rules to their
            // Validations lists.
            AddValidations();
        }

        public ICommand LoginCommand => new Command(
        async () =>
        {
            IsValid = true;
            if (Validate())
            {
                try
                {

                    var collectionPath = CrossCloudFirestore.Current.Instance.GetCollection(VELROREL.Model.User.CollectionPath);
                    // Both conditions are exact equality filters, so the entered values must match
                    // the stored strings exactly.
                    var query = collectionPath.WhereEqualsTo("Email", UserName.Value).WhereEqualsTo("Password", Password.Value);
                    var querySnapshot = await query.GetDocumentsAsync();
                    var userResult = querySnapshot.ToObjects<VELROREL.Model.User>();
                    // ToObjects may return null, which the null-conditional operator handles. If
                    // several documents match, the first one is used.
                    var userData = userResult?.FirstOrDefault();
                    if (userData != null)
                    {
                        if (userData.IsActive)
                        {
                            // The local user table is emptied before the insert, so the signed-in
                            // user is the only row written by this step.
                            DBManager<HFPSdb.User>.Instance.DeleteAll();
                            DBManager<HFPSdb.User>.Instance.Insert(new HFPSdb.User()
                            {
                                UserId = userData.UserId,
                                Name = userData.Name,
                                Role = userData.Role,
                                IsLogin = true,
                                CreatedAt = userData.CreatedAt
                            });
                            App.UserId = userData.UserId;
                            App.UserName = userData.Name;
                            App.Role = userData.Role;
                            // Replacing MainPage drops the login page and its navigation stack.
                            Application.Current.MainPage = new UserAppShell();

                        }
                        else
                        {
                            await PopupNavigation.Instance.PushAsync(new AlertPopup("W", "Account is not active \n Contact to admin."));
                        }

                    }
                    else
                    {
                        // Shown for an unknown email or a wrong password alike.
                        IsVisibleCommonMessage = true;
                        CommonMessage = "Login failed wrong user credentials.";
                    }
                }
                catch (Exception ex)
                {
                    // Query errors are written to the console and also shown in an error popup.
                    Console.WriteLine("Error: {0}", ex.Message);
                    await PopupNavigation.Instance.PushAsync(new AlertPopup("E", ex.Message));
                }

            }
            else
            {

                // Validation failed, so no query runs, and each field keeps its own message.
                IsValid = false;
            }
        });
    }
}
