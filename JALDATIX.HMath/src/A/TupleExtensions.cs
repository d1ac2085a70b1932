/*
 * Splits a sequence of pairs into two parallel arrays in input order, so index i in both arrays
 * comes from the same tuple; the regression methods use it to unpack samples.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal static class TupleExtensions
    {
        public static Tuple<TFirst[], TSecond[]> SplitPairs<TFirst, TSecond>( this IEnumerable<Tuple<TFirst, TSecond>> self )
        {
            var xVals = new List<TFirst>();
            var yVals = new List<TSecond>();

            foreach( var pair in self )
            {
                xVals.Add( pair.Item1 );
                yVals.Add( pair.Item2 );
            }

            return new Tuple<TFirst[], TSecond[]>( xVals.ToArray(), yVals.ToArray() );
        }
    }
}
