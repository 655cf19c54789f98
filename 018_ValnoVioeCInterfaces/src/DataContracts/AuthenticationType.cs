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
		Error
	};
    /// <summary>
    /// Returned by SetPassword.
    /// </summary>
    public enum TryResetPasswordResult
    {
        OK,
        ServiceError,
        UserNotFoundError,
        PasswordPolicyError
    }
}
