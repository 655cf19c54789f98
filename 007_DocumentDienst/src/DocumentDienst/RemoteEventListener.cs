/*
 * Marshal-by-reference object marked serializable, with nothing but a default constructor.
 */
using System;
using System.Runtime.Remoting.Lifetime;

namespace DocumentDienst 
{
    [Serializable]
    public class RemoteEventListener : System.MarshalByRefObject
    {
        public RemoteEventListener()
            : base()
        {
            
        }
    }
}
