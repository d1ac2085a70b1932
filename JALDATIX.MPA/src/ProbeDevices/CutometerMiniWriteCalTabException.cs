/*
 * Another CutometerMiniException subtype with no extra state; the inner-exception constructor
 * keeps the underlying cause available as InnerException.
 */
using System;

namespace ProbeDevices
{

    public class CutometerMiniWriteCalTabException : CutometerMiniException
    {
        public CutometerMiniWriteCalTabException()
        {
        }

        public CutometerMiniWriteCalTabException( string message ) : base( message )
        {
        }

        public CutometerMiniWriteCalTabException( string message, Exception inner ) : base( message, inner )
        {
        }
    }

}
