namespace ValnoVio.eCInterfaces.Wizard
{
    /// <summary>
    /// Gets the type of the wizard command.
    /// </summary>
    public enum WizardCommandType
    {
        /// <summary>
        /// The command is a hyperlink.
        /// </summary>
        Link,

        /// <summary>
        /// The command is a button.
        /// </summary>
        Button,

        /// <summary>
        /// The command is a Icon.
        /// </summary>
        Icon
    }

    /// <summary>
    /// Describes a wizard command.
    /// </summary>
    public interface IWizardCommand
    {
        /// <summary>
        /// Gets the key of the wizard command.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Gets the textual representation of the command.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets the command type.
        /// </summary>
        WizardCommandType CommandType
        {
            // Link, Button or Icon.
            get;
        }
    }
}
