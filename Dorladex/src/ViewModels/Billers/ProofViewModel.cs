/*
 * Adapts one biller proof to the input the user sees: free text, a date picker, a choice list, a
 * reverse-code list, or username and password with suggestions. Every input path ends in Value,
 * which runs the proof's own IsValid rule and raises change notifications. DateValue and CodeValue
 * convert their inputs into that string first. Picker commands go through the Navigator and write
 * back through callbacks, and Change resets a locked value once the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.Utilities;

namespace Dorladex.ViewModels.Billers
{
	public class ProofViewModel : ViewModel
	{
		private readonly ICommand chooseDateCommand, chooseChoiceCommand, chooseSuggestionCommand, changeCommand, identificationCodeHelpCommand;
		private readonly Proof proof;
		private string value;
		private DateTime dateValue;
		private string codeValue;
		private bool isLocked, isFirstRun;
		/// <summary>
		/// Maps raw reverse codes to the localized labels shown in the picker; CodeValue inverts it
		/// to turn a picked label back into a code.
		/// </summary>
		private static readonly Dictionary<string, string> ReverseCodeMapping = new Dictionary<string, string>()
		{
			{ "Redial", Strings.AddBillerReverseCodeRedial },
			{ "Change", Strings.AddBillerReverseCodeChange }
		};
		/// <summary>
		/// Not a key of ReverseCodeMapping, so it is never offered in the picker; it is only the
		/// starting value of reverse-code proofs.
		/// </summary>
		private static readonly string ReverseCodeComplete = "Complete";
		private FilteredObservableCollection<string> suggestions;

		public ProofViewModel(Proof proof, bool isFirstRun)
		{
			this.changeCommand = new Command(Change);
			this.chooseChoiceCommand = new Command(ChooseChoice);
			this.chooseDateCommand = new Command(ChooseDate);
			this.chooseSuggestionCommand = new Command(ChooseSuggestion);
			this.identificationCodeHelpCommand = new Command(IdentificationCodeHelp);

			this.isFirstRun = isFirstRun;

			this.proof = proof;
			// Date proofs get a default date but keep a null Value until one is picked.
			// Reverse-code proofs start at Complete through the field, so no validation or
			// notification runs.
			if (proof.Type == ProofType.Date)
				dateValue = DateTimeUtility.CreateUtc(1980, 1, 1);
			else if (IsReverseCode)
				value = ReverseCodeComplete;

			// Suggestions are loaded only for username and password proofs and are filtered to
			// entries that pass the proof's IsValid rule; for other types SuggestedItems stays
			// null.
			if (this.proof.Type == ProofType.Username || this.proof.Type == ProofType.Password)
			{
				var data = Client.GetProofSuggestions(this.proof.Type);
				suggestions = new FilteredObservableCollection<string>(new ObservableCollection<string>(data), s => 
				{
					string reason;
					return this.proof.IsValid(s, out reason);
				});
			}
		}

		public ICommand ChangeCommand { get { return this.changeCommand; } }
		public ICommand ChooseDateCommand { get { return this.chooseDateCommand; } }
		public ICommand ChooseChoiceCommand { get { return this.chooseChoiceCommand; } }
		public ICommand ChooseSuggestionCommand { get { return this.chooseSuggestionCommand; } }
		public ICommand IdentificationCodeHelpCommand { get { return this.identificationCodeHelpCommand; } }

		public int MaxLength
		{
			get { return Proof.MaxProofLength; }
		}

		public DateTime MinDateValue
		{
			get { return new DateTime(1900, 1, 1); }
		}

		public bool IsLocked
		{
			get { return this.isLocked; }
			set
			{
				if (isLocked != value)
				{
					isLocked = value;
					OnPropertyChanged(nameof(this.IsLocked));
				}
			}
		}

		public bool IsVisible
		{
			get { return this.proof.Status.IsVisible(); }
		}

		public bool IsAutoFillEnabled
		{
			get
			{
				switch (this.proof.Type)
				{
					case ProofType.Username:
					case ProofType.Password:
						return this.Credentials.IsCredentialManagementEnabled();
				}
				return false;
			}
		}

		public ProofStatus Status
		{
			get { return this.proof.Status; }
		}

		public string Description
		{
			get { return this.proof.Description; }
		}
		public bool IsText
		{
			get
			{
				switch (this.proof.Type)
				{
					case ProofType.Date:
					case ProofType.Username:
					case ProofType.Password:
					case ProofType.Choice:
					case ProofType.ChoiceAccountType:
						return false;
				}
				return true;
			}
		}
		public bool IsUsername
		{
			get { return this.proof.Type == ProofType.Username; }
		}
		public bool IsPassword
		{
			get { return this.proof.Type == ProofType.Password; }
		}
		public bool IsDate
		{
			get { return this.proof.Type == ProofType.Date; }
		}
		public bool IsChoice
		{
			get { return this.proof.Type == ProofType.Choice || this.proof.Type == ProofType.ChoiceAccountType; }
		}
		public bool IsReverseCode
		{
			get { return this.proof.Type == ProofType.ReverseCode; }
		}
		public bool IsIdentificationCode
		{
			get { return this.proof.Type == ProofType.AccountNumber && this.proof.Description.StartsWith("Identification Code"); }
		}
		public ProofTraits Traits
		{
			get { return this.proof.Traits; }
		}

		public string Value
		{
			get { return this.value; }
			// Validation and notification run only when the string actually changes.
			set
			{
				if (this.value != value)
				{
					this.value = value;
					ValidateValue();
					OnPropertyChanged(nameof(this.Value));
				}
			}
		}

		public DateTime DateValue
		{
			get { return this.dateValue; }
			set
			{
				if (this.dateValue != value)
				{
					this.dateValue = value;
					// The invariant short date pattern gives 01/01/1980 for 1 January 1980 in any
					// UI culture; assigning Value here is what validates the date.
					this.Value = dateValue.ToString("d", CultureInfo.InvariantCulture);
					OnPropertyChanged(nameof(this.DateValue));
				}
			}
		}

		public string Code
		{
			// Reads the first entry, so the proof must carry at least one choice.
			get { return this.proof.Choices[0]; }
		}

		public string CodeValue
		{
			get { return this.codeValue; }
			set
			{
				if (this.codeValue != value)
				{
					this.codeValue = value;
					// The incoming value must be one of the mapped labels, which ChooseChoice
					// ensures by offering only those; for example the Redial label maps back to a
					// Value of Redial.
					var reverseMapping = ReverseCodeMapping.ToDictionary(kvp => kvp.Value, kvp => kvp.Key);
					this.Value = reverseMapping[value];
					OnPropertyChanged(nameof(this.CodeValue));
				}
			}
		}

		public string[] Choices
		{
			get { return this.proof.Choices; }
		}

		public ObservableCollection<string> SuggestedItems
		{
			get { return this.suggestions; }
		}

		public ProofType Type
		{
			get { return this.proof.Type; }
		}

		public void Clear()
		{
			// Resets without validating and clears existing errors, so an emptied field shows no
			// error until it is edited again.
			if (this.value != null)
			{
				this.value = null;
				ClearErrors(nameof(this.Value));
				OnPropertyChanged(nameof(this.Value));
			}
		}

		internal void ValidateValue()
		{
			Validate(nameof(Value), this.value, this.proof.IsValid);
		}

		private void Change()
		{
			var message = string.Format(Strings.ProofLockedDescription, this.Value, this.Description);
			MessageBox.ShowConfirmation(Strings.ProofLockedTitle, message, Strings.CommandYes, Strings.CommandNo, result =>
			{
				// On confirmation the fields are set directly, which skips validation. The empty
				// property name signals that every property changed, refreshing IsLocked and Value
				// at once.
				if (result)
				{
					isLocked = false;
					this.value = string.Empty;
					OnPropertyChanged("");
				}
			});
		}

		private void ChooseChoice()
		{
			if (this.IsReverseCode)
			{
				// Only codes with a label are offered, with the current label preselected; the
				// chosen label goes through CodeValue to become the raw Value.
				var choices = (from o in this.proof.Choices where ReverseCodeMapping.ContainsKey(o) select ReverseCodeMapping[o]).ToArray();
				Navigator.ChooseProofChoice(null, choices, this.codeValue, choice =>
				{
					this.CodeValue = choice;
				});
			}
			else
			{
				Navigator.ChooseProofChoice(this.proof.Description, this.proof.Choices, this.value, choice =>
				{
					this.Value = choice;
				});
			}
		}

		private void ChooseDate()
		{
			Navigator.ChooseProofDate(this.proof.Description, this.dateValue, date =>
			{
				// Raises DateValue even when the same date is picked, then sets Value so
				// validation follows the new date.
				this.dateValue = date;
				OnPropertyChanged(nameof(this.DateValue));
				this.Value = date.ToString("d", CultureInfo.InvariantCulture);
			});
		}

		private void ChooseSuggestion()
		{
			// Only counts suggestions used during the first-run flow.
			if (isFirstRun)
				Client.IncrementStatistics(countTotalSuggestedProofs: 1);
		}

		private void IdentificationCodeHelp()
		{
			Navigator.ViewHelpTopicPopup("50d7eaf8e46b498197dd1242d1836021");
		}
	}
}
