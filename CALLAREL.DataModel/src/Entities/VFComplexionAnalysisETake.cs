/*
 * VF take that also keeps a list of MeanColorPoint values; nothing here initialises that list, so
 * it starts null.
 */
using CALLAREL.DataModel.Serializables;
using System.Collections.Generic;

namespace CALLAREL.DataModel.Entities
{
    public class VFComplexionAnalysisETake : VFAnalysisETakeBase
    {
        private List<MeanColorPoint> _meanColorPoints;
        public virtual List<MeanColorPoint> MeanColorPoints
        {
            get => _meanColorPoints;
            set => _meanColorPoints = value;
        }
    }
}
