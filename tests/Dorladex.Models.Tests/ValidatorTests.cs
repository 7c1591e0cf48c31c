/*
 * Tests the field validators and formatters behind the app's input forms. Each validator returns a
 * bool and gives a message through out.
 */
using System;
using Dorladex.Models;
using Xunit;

namespace Dorladex.Models.Tests
{
    public class ValidatorTests
    {
        [Fact]
        public void UsernameIsATenDigitUsPhoneNumber()
        {
            string message;
            // A valid number leaves the message null. Parentheses, spaces and dashes are allowed.
            Assert.True(User.IsUsernameValid("(212) 555-1234", out message));
            Assert.Null(message);
            // A leading +1 country code and dots as separators are also accepted.
            Assert.True(User.IsUsernameValid("+1 212.555.1234", out message));
            // Ten digits with an area code starting with 1 are rejected, and a message is given.
            Assert.False(User.IsUsernameValid("112 555 1234", out message));
            Assert.NotNull(message);
            // A letter in place of a digit fails, and so does empty input.
            Assert.False(User.IsUsernameValid("212-555-123x", out message));
            Assert.False(User.IsUsernameValid("", out message));

            // Eleven digits with a leading 1 are shown as "(212) 555-1234". Input that can't be
            // formatted is returned unchanged.
            Assert.Equal("(212) 555-1234", PhoneNumber.ToDisplay("12125551234"));
            Assert.Equal("not a number", PhoneNumber.ToDisplay("not a number"));
        }

        [Fact]
        public void PasswordLengthLimitsAreInTheMessage()
        {
            string message;
            // One character under the minimum fails, and the message names the minimum length. One
            // over the maximum also fails.
            Assert.False(User.IsPasswordValid(new string('a', User.MinPasswordLength - 1), out message));
            Assert.Contains(User.MinPasswordLength.ToString(), message);
            Assert.False(User.IsPasswordValid(new string('a', User.MaxPasswordLength + 1), out message));
            // A leading space counts toward the length, so a space plus MinPasswordLength - 1
            // letters reaches the minimum and passes.
            Assert.True(User.IsPasswordValid(" " + new string('a', User.MinPasswordLength - 1), out message));
        }

        [Fact]
        public void EmailAddressesAreCheckedAndCommonDomainTyposCorrected()
        {
            string message;
            // Surrounding whitespace doesn't make an address invalid.
            Assert.True(EmailAddress.IsEmailAddressValid(" ann@example.org ", out message));
            // A domain with no dot is rejected, with a message.
            Assert.False(User.IsEmailAddressValid("ann@example", out message));
            Assert.NotNull(message);

            // Whitespace is trimmed and the misspelled domain is corrected.
            Assert.Equal("ann@gmail.com", EmailAddress.CorrectEmailAddress(" ann@gmial.com"));
            // Both the domain name and the ending are corrected in one call. An address with no
            // typo comes back unchanged.
            Assert.Equal("ann@yahoo.com", EmailAddress.CorrectEmailAddress("ann@yaho.con"));
            Assert.Equal("ann@example.org", EmailAddress.CorrectEmailAddress("ann@example.org"));
        }

        [Fact]
        public void CardNumbersPassLuhnAndShowTheirNetwork()
        {
            CardNumber card;
            // The Luhn check passes this number, and it is shown in groups of four.
            Assert.True(CardNumber.TryParse("4111 1111 1111 1111", out card));
            Assert.Equal("4111 1111 1111 1111", card.ToDisplay());
            Assert.Equal(CardType.CreditCard, card.Type);
            // Changing only the last digit breaks the Luhn check.
            Assert.False(CardNumber.TryParse("4111 1111 1111 1112", out card));

            Assert.Equal(AccountSubtype.AmericanExpress, CardNumber.GetAccountSubtype("371449635398431"));
            // A 15-digit American Express number is grouped 4-6-5, not in fours.
            Assert.Equal("3714 496353 98431", CardNumber.Parse("371449635398431").ToDisplay());
            // A number starting 2221 is classed MasterCard, and one starting 6011 Discover. A
            // short number of unknown prefix gives Unknown.
            Assert.Equal(AccountSubtype.MasterCard, CardNumber.GetAccountSubtype("2221000000000009"));
            Assert.Equal(AccountSubtype.Discover, CardNumber.GetAccountSubtype("6011111111111117"));
            Assert.Equal(AccountSubtype.Unknown, CardNumber.GetAccountSubtype("9999"));
        }

        [Fact]
        public void ExpirationDateIsGoodThroughItsMonth()
        {
            ExpirationDate date;
            // "0530" without a slash parses as May 2030.
            Assert.True(ExpirationDate.TryParse("0530", out date));
            Assert.Equal("05/30", date.ToDisplay());
            // The date a card expires is the last day of its month.
            Assert.Equal(new DateTime(2030, 5, 31), date.GetDateTime());
            // Month 13 is rejected.
            Assert.False(ExpirationDate.TryParse("13/30", out date));

            string message;
            var today = DateTime.Today;
            // A card expiring this month is still valid. One that expired last month is not, and
            // gets a message.
            Assert.True(ExpirationDate.IsExpirationDateValid(today.ToString("MM/yy"), out message));
            Assert.False(ExpirationDate.IsExpirationDateValid(today.AddMonths(-1).ToString("MM/yy"), out message));
            Assert.NotNull(message);
        }

        [Fact]
        public void ProfileFieldsFollowTheirRules()
        {
            string message;
            // An area number of 666, a group number of 00, and only eight digits are each
            // rejected.
            Assert.True(User.IsSocialSecurityNumberValid("123-45-6789", out message));
            Assert.False(User.IsSocialSecurityNumberValid("666-45-6789", out message));
            Assert.False(User.IsSocialSecurityNumberValid("123-00-6789", out message));
            Assert.False(User.IsSocialSecurityNumberValid("12345678", out message));

            // A birth year 40 years back passes. One 10 years back, and zero, fail.
            Assert.True(User.IsBirthYearValid(DateTime.Today.Year - 40, out message));
            Assert.False(User.IsBirthYearValid(DateTime.Today.Year - 10, out message));
            Assert.False(User.IsBirthYearValid(0, out message));

            ZipCode zip;
            // A ZIP+4 written with a space is normalized to the hyphen form. Four digits are
            // rejected.
            Assert.True(ZipCode.TryParse("12345 6789", out zip));
            Assert.Equal("12345-6789", zip.ToString());
            Assert.False(ZipCode.TryParse("1234", out zip));
        }
    }
}
