using JALDATIX.ProbeFramework.Interfaces.Statistics;
using JALDATIX.ProbeFramework.Serializables.Structs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Statistics.AverageCalculator
{
    /// <summary>
    /// Statistics of a series of <see cref="GlossyValues"/>: gloss, diffusion and DSC are each
    /// computed on their own, so every statistic is again a <see cref="GlossyValues"/>.
    /// </summary>
    [Serializable]
    public class GlossyAverageCalculator : IAverageCalculator<GlossyValues>
    {
        private readonly DoubleAverageCalculator _componentCalculator = new DoubleAverageCalculator();

        public GlossyValues GetAverage( IEnumerable<GlossyValues> values )
        {
            return PerComponent( values, _componentCalculator.GetAverage );
        }

        public GlossyValues GetRobustAverage( IEnumerable<GlossyValues> values )
        {
            return PerComponent( values, _componentCalculator.GetRobustAverage );
        }

        /// <summary>
        /// The range of each component, maximum minus minimum.
        /// </summary>
        public GlossyValues GetSpread( IEnumerable<GlossyValues> values )
        {
            return PerComponent( values, _componentCalculator.GetSpread );
        }

        /// <inheritdoc cref="DoubleAverageCalculator.GetSigma(IEnumerable{double})"/>
        public GlossyValues GetSigma( IEnumerable<GlossyValues> values )
        {
            return PerComponent( values, _componentCalculator.GetSigma );
        }

        private static GlossyValues PerComponent( IEnumerable<GlossyValues> values, Func<IEnumerable<double>, double> statistic )
        {
            return new GlossyValues( statistic( values.Select( x => x.Gloss ) ), statistic( values.Select( x => x.Diffusion ) ), statistic( values.Select( x => x.DSC ) ) );
        }
    }
}
