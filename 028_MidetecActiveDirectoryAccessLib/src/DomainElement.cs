/*
 * Plain holder for one domain's connection settings: domain name, domain controller, path, user
 * name, password and an access-via-service flag. Each is a read/write property over its own field,
 * with no checks.
 */
namespace Midetec.ActiveDirectoryAccessLib
{
    public class DomainElement
    {
        private string domainName;

        public string DomainName
        {
            get { return domainName; }
            set { domainName = value; }
        }
        private string domainController;

        public string DomainController
        {
            get { return domainController; }
            set { domainController = value; }
        }
        private string path;
        public string Path
        {
            get { return path; }
            set { path = value; }
        }
        private string username;

        public string Username
        {
            get { return username; }
            set { username = value; }
        }
        private string password;

        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        /// <summary>
        /// No initializer is given, so the flag starts as false.
        /// </summary>
        private bool accessViaService;

        public bool AccessViaService
        {
            get { return accessViaService; }
            set { accessViaService = value; }
        }
    }
}
