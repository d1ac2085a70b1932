/*
 * Defines the measure-point layer of the take hierarchy. A non-generic base owns a list of
 * IMeasurePoint and reports whether those points carry a defining value. A generic variant
 * constrains the point type only in its signature, and the camera base builds on image measure
 * points. The list is typed as IMeasurePoint throughout, so the generic argument does not limit
 * what can be added. SoftReset clears the values of each point but keeps the points in the list.
 */
using JALDATIX.Application.Domain;
using Newtonsoft.Json;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable S101
namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Base classes for camera and probe based <see cref="ETakeBase"/>s. 
    /// </summary>
    /// <typeparam name="TMeasurePoint"></typeparam>
    public abstract class SkinAnalysisETakeBase<TMeasurePoint> : SkinAnalysisETakeBase where TMeasurePoint : class, IMeasurePoint
    {
    }

    /// <summary>
    /// Base class only used for inheritance
    /// </summary>
    public abstract class SkinAnalysisETakeBase : ETakeBase
    {
        private List<IMeasurePoint> _measurePoints;

        public virtual List<IMeasurePoint> MeasurePoints
        {
            get => _measurePoints;
            set => _measurePoints = value;
        }

        public SkinAnalysisETakeBase()
        {
            // Runs before any subclass constructor body, so every take starts with an empty list;
            // the public setter can still assign null later.
            if (MeasurePoints == null)
            {
                MeasurePoints = new List<IMeasurePoint>();
            }
        }

        [JsonIgnore]
        public virtual Boolean AllMeasurePointsPopulated
        {
            get
            {
                if (MeasurePoints == null)
                    return false;

                // An empty list counts as not populated, so zero points gives false instead of the
                // vacuous true that All would return.
                if (MeasurePoints.Count() > 0)
                    if (MeasurePoints.All(mp => mp.DefiningValue.HasValue))
                        return true;

                return false;
            }
        }

        [JsonIgnore]
        public virtual Boolean AnyMeasurePointPopulated
        {
            get
            {
                if (MeasurePoints == null)
                    return false;

                // Same empty-list rule: a take with no points reports false even though no point
                // is checked.
                if (MeasurePoints.Count() > 0)
                    if (MeasurePoints.Any(mp => mp.DefiningValue.HasValue))
                        return true;

                return false;
            }
        }

        /// <summary>
        /// Clears values through each point's ClearValues but keeps the list and its points, so the
        /// same take can be measured again.
        /// </summary>
        public override void SoftReset()
        {
            foreach (IMeasurePoint mp in MeasurePoints)
            {
                mp.ClearValues();
            }
        }
    }

    /// <summary>
    /// Base classes for camera based <see cref="ETakeBase"/>s. 
    /// </summary>
    public class CameraAnalysisETakeBase : SkinAnalysisETakeBase<IImageMeasurePoint>
    {
    }
}
