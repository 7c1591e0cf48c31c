/*
 * Wraps one bill receipt follow-up field so it can be edited. Every typed property (Value, Amount,
 * CardNumber, EmailAddress and the rest) reads and writes the same field.Value string, so they are
 * alternate views over one value; the view picks the one that suits Type. Typed setters write only
 * when the value changes, then run a validator through Validate, then raise change notification.
 * Value itself is written without validation. MaxLength and IsBillPicker derive the input limit
 * and picker mode from Type.
 */
using System;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.Utilities;

namespace Dorladex.ViewModels.Payments
{
	/// <summary>
	/// View model for payment follow-up field.
	/// </summary>
	public class ViewPaymentFollowUpFieldViewModel : ViewModel
	{
		#region Fields

		/// <summary>
		/// Shared backing state for every property; it must be non-null from construction, since
		/// the getters dereference it directly.
		/// </summary>
		private BillReceiptFollowUpField field;
		#endregion

		#region Construction

		// Constructors
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="field">The payment follow-up field to edit.</param>
		public ViewPaymentFollowUpFieldViewModel( BillReceiptFollowUpField field )
		{
			this.field = field;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the underlying follow-up field.
		/// </summary>
		public BillReceiptFollowUpField Field
		{
			get { return field; }
		}

		/// <summary>
		/// Gets the type of payment follow-up field.
		/// </summary>
		public BillReceiptFollowUpFieldType Type
		{
			get { return field.Type; }
		}

		/// <summary>
		/// Gets the descriptive text for the field
		/// </summary>
		public string Text
		{
			get { return field.Text; }
		}

		/// <summary>
		/// Gets or sets the value of the field
		/// </summary>
		public string Value
		{
			get { return field.Value; }
			set
			{
				if (field.Value != value)
				{
					field.Value = value;
					OnPropertyChanged(nameof(Value));
				}
			}
		}

		/// <summary>
		/// Maps the field type to an input length limit. SecurityCode uses the card subtype when
		/// the field carries one, otherwise the limit for AccountSubtype.Unknown.
		/// </summary>
		public int MaxLength
		{
			get
			{
				switch (field.Type)
				{
					case BillReceiptFollowUpFieldType.EmailAddress:
						return
							User.MaxEmailAddressLength;

					case BillReceiptFollowUpFieldType.RoutingNumber:
						return
							Account.MaxRoutingNumberLength;

					case BillReceiptFollowUpFieldType.SecurityCode:
						if (field.CardNumberType.HasValue)
						{
							return Account.GetSecurityCodeMaxLength(field.CardNumberType.Value);
						}
						return Account.GetSecurityCodeMaxLength(AccountSubtype.Unknown);

					case BillReceiptFollowUpFieldType.Custom:
						return
							BillReceiptFollowUpField.MaxTextLength;

					case BillReceiptFollowUpFieldType.ZipCode:
						return
							User.MaxZipCodeLength;
					case BillReceiptFollowUpFieldType.CardNumber:
						return Account.MaxCardNumberLength;
					case BillReceiptFollowUpFieldType.AccountNumber:
						return Account.MaxAccountNumberLength;
				}

				// Reached for every type without a case above, including Bill1, Bill2 and Bill3.
				return -1;
			}
		}

		/// <summary>
		/// True only for the three bill types.
		/// </summary>
		public bool IsBillPicker
		{
			get
			{
				return
					field.Type == BillReceiptFollowUpFieldType.Bill1 ||
					field.Type == BillReceiptFollowUpFieldType.Bill2 ||
					field.Type == BillReceiptFollowUpFieldType.Bill3;
			}
		}

		/// <summary>
		/// Parses the stored text on each read with decimal.TryParse. For example, "12.50" gives
		/// 12.50m, while "abc" or a null value gives null.
		/// </summary>
		public decimal? Amount
		{
			get
			{
				decimal amount;
				if (decimal.TryParse(field.Value, out amount))
				{
					return amount;
				}
				return null;
			}

			set
			{
				// Compares against the parsed getter, not the stored text. With "12.5" stored,
				// setting 12.50m counts as equal, so nothing is rewritten and no validation runs.
				if (Amount != value)
				{
					// A null amount is stored as an empty string, because ToString on an empty
					// nullable decimal returns "".
					field.Value = value.ToString();

					Validate(nameof(Amount), value, ValidateAmount);
					OnPropertyChanged(nameof(Amount));
				}
			}
		}

		/// <summary>
		/// The string views from here on follow one pattern: write on change, validate the new text
		/// with a type-specific check, then notify under their own property name.
		/// </summary>
		public string CardNumber
		{
			get { return field.Value; }
			set
			{
				if (field.Value != value)
				{
					field.Value = value;

					Validate(nameof(CardNumber), value, Account.IsCardNumberValid);
					OnPropertyChanged(nameof(CardNumber));
				}
			}
		}

		public string EmailAddress
		{
			get { return field.Value; }
			set
			{
				if (field.Value != value)
				{
					field.Value = value;

					Validate(nameof(EmailAddress), value, Models.EmailAddress.IsEmailAddressValid);
					OnPropertyChanged(nameof(EmailAddress));
				}
			}
		}

		public string ExpirationDate
		{
			get { return field.Value; }
			set
			{
				if (field.Value != value)
				{
					field.Value = value;

					Validate(nameof(ExpirationDate), value, Models.ExpirationDate.IsExpirationDateValid);
					OnPropertyChanged(nameof(ExpirationDate));
				}
			}
		}

		public string PhoneNumber
		{
			get { return field.Value; }
			set
			{
				if (field.Value != value)
				{
					field.Value = value;

					Validate(nameof(PhoneNumber), value, Models.PhoneNumber.IsPhoneNumberValid);
					OnPropertyChanged(nameof(PhoneNumber));
				}
			}
		}

		public string AccountNumber
		{
			get { return field.Value; }
			set
			{
				if (field.Value != value)
				{
					field.Value = value;

					Validate(nameof(AccountNumber), value, Account.IsAccountNumberValid);
					OnPropertyChanged(nameof(AccountNumber));
				}
			}
		}

		public string RoutingNumber
		{
			get { return field.Value; }
			set
			{
				if (field.Value != value)
				{
					field.Value = value;

					Validate(nameof(RoutingNumber), value, Models.RoutingNumber.IsRoutingNumberValid);
					OnPropertyChanged(nameof(RoutingNumber));
				}
			}
		}

		public string SecurityCode
		{
			get { return field.Value; }
			set
			{
				if (field.Value != value)
				{
					field.Value = value;

					Validate(nameof(SecurityCode), value, ValidateSecurityCode);
					OnPropertyChanged(nameof(SecurityCode));
				}
			}
		}

		public string ZipCode
		{
			get { return field.Value; }
			set
			{
				if (field.Value != value)
				{
					field.Value = value;

					Validate(nameof(ZipCode), value, User.IsZipCodeValid);
					OnPropertyChanged(nameof(ZipCode));
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// A null amount is accepted. Each bound applies only when the field has one, and both
		/// bounds are inclusive. With a minimum of 5, an amount of 5 passes, while 4.99 fails with
		/// the minimum-amount message.
		/// </summary>
		private bool ValidateAmount(decimal? value, out string message)
		{
			message = null;

			if (!value.HasValue)
			{
				return true;
			}

			if (field.MinimumAmount != null && field.MinimumAmount > value)
			{
				message = String.Format(Strings.FollowUpAmountMinimumAmount, field.MinimumAmount);
				return false;
			}

			if (field.MaximumAmount != null && field.MaximumAmount < value)
			{
				message = String.Format(Strings.FollowUpAmountMaximumAmount, field.MaximumAmount);
				return false;
			}

			return true;
		}


		private bool ValidateCardNumber(string value, out string message)
		{
			message = null;

			if (field.CardNumberType != null)
			{
				AccountSubtype type = Models.CardNumber.GetAccountSubtype(value);
				if (type != field.CardNumberType)
				{
					message = String.Format(Strings.CardNumberInvalidType, field.CardNumberType.Value.GetDisplayName(AccountFundingType.Credit));
					return false;
				}
			}

			Models.CardNumber cardNumber = default(Models.CardNumber);
			if (!Models.CardNumber.TryParse(value, out cardNumber))
			{
				message = Models.Resources.Strings.CardNumberInvalid;
				return false;
			}
			return true;
		}


		/// <summary>
		/// When the field has a card subtype, the trimmed code must be exactly as long as that
		/// subtype's maximum. For example, if the maximum is 4, then "123" fails before the general
		/// check runs.
		/// </summary>
		private bool ValidateSecurityCode(string value, out string message)
		{
			message = null;

			if (field.CardNumberType != null)
			{
				value = value.TrimSafe();
				if (Account.GetSecurityCodeMaxLength(field.CardNumberType.Value) != value.Length)
				{
					message = Models.Resources.Strings.SecurityCodeInvalid;
					return false;
				}
			}

			// Runs with the trimmed text when a subtype is set and with the raw text otherwise.
			// The message this check sets is passed straight back to the caller.
			if (!Account.IsSecurityCodeValid(value, out message))
			{
				return false;
			}
			return true;
		}

		#endregion
	}
}
