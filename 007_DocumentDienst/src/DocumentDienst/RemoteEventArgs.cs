/*
 * Event argument type that carries no data beyond EventArgs.
 */
using System;

namespace DocumentDienst 
{
    public class RemoteEventArgs : EventArgs
    {
        public RemoteEventArgs()
            : base()
        {
        
        }
    }
}
