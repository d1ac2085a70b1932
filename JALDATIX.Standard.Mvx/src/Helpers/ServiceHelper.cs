/*
 * Resolves a service from the MvvmCross IoC container, throwing a generic exception or returning
 * null when no container exists or it cannot supply the type.
 */
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.IoC;
using System;

namespace JALDATIX.Standard.Mvx.Helpers
{
    public static class ServiceHelper
    {
        public static TService Resolve<TService>( bool throwExceptionOnError = true ) where TService : class
        {
            if( MvxSingleton<IMvxIoCProvider>.Instance != null &&
                MvxSingleton<IMvxIoCProvider>.Instance.TryResolve( out TService result ) )
            {
                return result;
            }

            if( throwExceptionOnError )
            {
                throw new Exception( "An unexpected error occured." );
            }

            // TService is constrained to class, so this returns null.
            return default( TService );
        }
    }
}
