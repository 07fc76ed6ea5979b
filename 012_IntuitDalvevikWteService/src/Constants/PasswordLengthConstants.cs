/*
 * Character-length bounds for passwords and security answers, plus the lengths at which a password
 * rates fair, good or strong.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    class PasswordLengthConstants
    {
        internal const int MINIMUM_LENGTH = 8;
        internal const int MAXIMUM_LENGTH = 32;
        internal const int FAIR_LENGTH = 8;
        internal const int GOOD_LENGTH = 9;
        internal const int STRONG_LENGTH = 10;
        internal const int SECURITY_ANSWER_MINIMUM_LENGTH = 6;
        internal const int SECURITY_ANSWER_MAXIMUM_LENGTH = 16;
    }
}
