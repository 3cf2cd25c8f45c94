/*
 * Holds one form field's value together with its rules. Validate runs every rule against Value and
 * stores, in rule order, the messages of the rules that fail as Errors. It then sets IsValid to
 * whether none failed. Changing Value alone updates neither Errors nor IsValid; only Validate
 * does.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using VELROREL.ViewModels;

namespace VELROREL
{
    public class ValidatableObject<T> : ViewModelBase, IValidity
    {
        private T _value;
        private List<string> _errors = new List<string>();
        private bool _isValid = true;

        public ValidatableObject(INavigationService navigationService) : base(navigationService)
        {
        }

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public T Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        public List<string> Errors
        {
            get { return _errors; }
            set { SetProperty(ref _errors, value); }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set { SetProperty(ref _isValid, value); }
        }

        public bool Validate()
        {
            Errors = Validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage).ToList();
            IsValid = !Errors.Any();
            return IsValid;
        }
    }
}
