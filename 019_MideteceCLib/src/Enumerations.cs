/*
 * Holds two enums. ConfirmationCode's Invalid value is what Confirm.getConfirmationCode returns
 * when a link cannot be read. LabelingAccessAction has None as -1 plus three fixed explicit
 * values.
 */
namespace Midetec.eCLib {
    /// <summary>
    /// Summary description for Enumerations.
    /// </summary>
    public class Enumerations {
        public Enumerations() {
        }

        public enum LabelingAccessAction {
            None = -1,
            Issue = 3022626,
            Terminate = 3022628,
            Reissue = 3022630
        };

        /// <summary>
        /// Confirm parses these members by name from decrypted links, so renaming a member stops
        /// existing links from parsing.
        /// </summary>
        public enum ConfirmationCode { Invalid = -1, ForgottenPassword = 1, IssueAccess = 10, ReissueAccess = 11 };


    }

}
