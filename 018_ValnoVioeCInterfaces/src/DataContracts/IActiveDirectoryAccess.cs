/*
 * WCF contract for a directory service. It checks the connection and chooses the domain, and it
 * creates, changes, deletes, activates and logs in user accounts and manages their group
 * membership. SessionMode.Required makes every call run in a session, so consecutive calls from
 * one client proxy belong to the same session.
 */
namespace ValnoVio.eCInterfaces.DataContracts
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.ServiceModel;

	[ServiceContract( SessionMode = SessionMode.Required )]
	[ComVisible( false )]
	[Guid( "D0F8DAD3-8FBC-47F4-8884-0E31B291CDB0" )]
	[InterfaceType( ComInterfaceType.InterfaceIsDual )]
	public interface IActiveDirectoryAccess
	{
		[OperationContract]
		bool IsAlive( );

		[OperationContract]
		void SetDomain( Domain domain );

		[OperationContract]
		Domain GetDomain( );

		[OperationContract]
		bool CreateUserAccount( User user );

		[OperationContract]
		bool SaveUserAccount( User user );

		[OperationContract]
		bool DeleteUserAccount( User user );

		[OperationContract]
		User GetUserAccount( string userDn, bool checkWholeDomain );

		[OperationContract]
		List<User> GetUserAccounts( bool checkWholeDomain );

		[OperationContract]
		string TryGetUserAccounts();

		[OperationContract]
		bool UserToGroup( User user, Group group );

		[OperationContract]
		bool UserRemoveGroup( User user, Group group );

		[OperationContract]
		bool Login( User user );

		/// <summary>
		/// TryLoginResult has the values OK, NotOK and Error. UserLocked shares NotOK's value and
		/// LoginFailed shares Error's, so a caller cannot tell those pairs apart.
		/// </summary>
		[OperationContract]
		TryLoginResult TryLogin( User user );

		/// <summary>
		/// Reports its outcome as a TryResetPasswordResult instead of a bool, so service,
		/// unknown-user and password-policy failures stay distinct.
		/// </summary>
		[OperationContract]
		TryResetPasswordResult SetPassword( User user, string password );

		[OperationContract]
		bool SetUserActive( User user );

		[OperationContract]
		bool SetUserInactive( User user );

		[OperationContract]
		bool CheckUserActive( string userDn );

		[OperationContract]
		bool CheckDomainForUser( string userDn, bool checkWholeDomain );

		[OperationContract]
		bool CheckDomain( );

		[OperationContract]
		bool CheckDomainPath( );

		[OperationContract]
		string GetDomainInformation( );

		[OperationContract]
		string GetDomainPathInformation( );

		[OperationContract]
		string GetLdapAccessorInformation( );
	}
}
