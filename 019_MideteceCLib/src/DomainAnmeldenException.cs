/*
 * Carries the domain name, access mode and address of a failed Active Directory login. ToString
 * and InternMessage return the three joined by single spaces, while Message keeps the default
 * Exception text because no message reaches the base constructor.
 */
using System;

namespace Midetec.eCLib {
    public class DomainAnmeldenException : Exception {
        private readonly string domainName;
        private readonly string activeDirectoryAcessMode;
        private readonly string address;

        public string InternMessage { get { return ToString(); } }

        public DomainAnmeldenException(string domainName, string activeDirectoryAcessMode, string address) {
            this.domainName = domainName;
            this.activeDirectoryAcessMode = activeDirectoryAcessMode;
            this.address = address;
        }

        public override string ToString() {
            return domainName + " " + activeDirectoryAcessMode + " " + address;
        }
    }
}
