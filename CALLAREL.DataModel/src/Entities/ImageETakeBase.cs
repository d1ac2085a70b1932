/*
 * Abstract take that exposes all its image file paths through an abstract list;
 * MoveImageFilesToData is an empty virtual hook that subclasses may override.
 */
using JALDATIX.Application.Domain;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using System;
using System.Collections.Generic;

namespace CALLAREL.DataModel.Entities
{
    /// <summary>
    /// Base class only used for inheritance
    /// </summary>
    public abstract class ImageETakeBase : ETakeBase
    {
        public abstract List<String> AllImagePaths { get; }
        
        public ImageETakeBase()
        {
        }

        public virtual void MoveImageFilesToData()
        {
        }
    }
}
