namespace ValnoVio.eCInterfaces.DataContracts
{
	/// <summary>
	/// Integer values follow declaration order: Basic is 0 and Kerberos is 1.
	/// </summary>
	public enum AuthenticationType
	{ 
		Basic,
		Kerberos
	};
    /// <summary>
    /// Returned by TryLogin; NotOK is a refused login, while Error is a failure inside the service.
    /// </summary>
    public enum TryLoginResult
	{ 
		OK,
		NotOK,
		Error,
		// Names the service (026) returns: rejected credentials and a failure inside the service.
		Ok = OK,
		UserLocked = NotOK,
		LoginFailed = Error
	};
    /// <summary>
    /// Returned by SetPassword.
    /// </summary>
    public enum TryResetPasswordResult
    {
        OK,
        ServiceError,
        UserNotFoundError,
        PasswordPolicyError,
        /// <summary>The client (027) could not reach the user's domain.</summary>
        NotReachable,
        // Names the service (026) and the eCLib (019) use for the results above.
        Ok = OK,
        PasswordSuccessfulChanged = OK,
        PasswordResetFromLdapConnectorFailed = ServiceError,
        UserNotFound = UserNotFoundError,
        InvalidPasswordEntered = PasswordPolicyError
    }
}
