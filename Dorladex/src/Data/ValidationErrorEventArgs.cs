/*
 * Carries a set of validation error messages and derives from the array's length whether errors
 * were added or removed.
 */
using System;

namespace Dorladex.Data
{
    public sealed class ValidationErrorEventArgs : EventArgs
    {
        #region Fields

        private readonly ValidationErrorEventAction action;
        private readonly string[] errors;

        #endregion

        #region Constructors

        public ValidationErrorEventArgs(string[] errors)
        {
            this.errors = errors;
            // An empty array means Removed and any other length means Added. The array must not be
            // null, since Length is read here.
            if (this.errors.Length == 0)
            {
                this.action = ValidationErrorEventAction.Removed;
            }
            else
            {
                this.action = ValidationErrorEventAction.Added;
            }
        }

        #endregion

        #region Properties

        public ValidationErrorEventAction Action
        {
            get { return action; }
        }

        public string[] Errors
        {
            get { return errors; }
        }

        #endregion
    }
}
