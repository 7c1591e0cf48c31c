/*
 * Names proof kinds, numbered 0 (None) to 20 (SocialSecurityNumber) in declared order; none are
 * aliases, so each name has its own value.
 */
namespace Dorladex.Models
{
    public enum ProofType
    {
        None,
        Username,
        Password,
        QuestionAnswer,
        Text,
        Date,
        Choice,
        Text2,
        Text3,
        Text4,
        QuestionAnswerChoice,
        ReverseCode,
        AccountNumber,
        ChoiceAccountType,
        ClaimNumber,
        Email,
        Message,
        PhoneNumber,
        ServiceProvided,
        SingleChoice,
        SocialSecurityNumber,
    }
}
