/*
 * Subtype of CutometerMiniException, so a catch block for that base type or for Exception also
 * catches it; each constructor only forwards its arguments.
 */
using System;

namespace ProbeDevices
{

    public class CutometerMiniInvalidCalibrationDataException : CutometerMiniException
    {
        public CutometerMiniInvalidCalibrationDataException()
        {
        }

        public CutometerMiniInvalidCalibrationDataException( string message ) : base( message )
        {
        }

        public CutometerMiniInvalidCalibrationDataException( string message, Exception inner ) : base( message, inner )
        {
        }
    }

}
