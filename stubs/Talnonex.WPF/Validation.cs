// Stand-in for Talnonex.WPF.ValidationSupport and Talnonex.WPF.ValidationRules (outside libraries,
// not available): the members this program calls, written from its callers.
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Talnonex.WPF.ValidationSupport
{
    public static class ValidationMethods
    {
        /// <summary>
        /// A bound that is default(DateTime) is open. With inclusive, the bounds themselves are in
        /// the range.
        /// </summary>
        public static bool IsDateInRange(DateTime date, DateTime from, DateTime to, bool inclusive)
        {
            bool afterFrom = from == default(DateTime) || (inclusive ? date >= from : date > from);
            bool beforeTo = to == default(DateTime) || (inclusive ? date <= to : date < to);
            return afterFrom && beforeTo;
        }
    }
}

namespace Talnonex.WPF.ValidationRules
{
    /// <summary>
    /// Gives the result it was made with, whatever the value.
    /// </summary>
    public class DummyValidationRule : ValidationRule
    {
        private readonly bool isValid;
        private readonly object errorContent;

        public DummyValidationRule(bool isValid, object errorContent)
        {
            this.isValid = isValid;
            this.errorContent = errorContent;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
            => new ValidationResult(isValid, errorContent);
    }
}
