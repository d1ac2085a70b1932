/*
 * Base exception type derived from Exception; its three constructors forward an optional message
 * and inner exception unchanged.
 */
using System;

namespace ProbeDevices
{

    public class CutometerMiniException : Exception
    {
        public CutometerMiniException()
        {
        }

        public CutometerMiniException( string message ) : base( message )
        {
        }

        public CutometerMiniException( string message, Exception inner ) : base( message, inner )
        {
        }
    }

}
