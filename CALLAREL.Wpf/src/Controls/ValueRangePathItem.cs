/*
 * Pairs one interpretation value range with the path figure used to draw it and a second figure
 * for its highlighted state, plus hints for placing its label. Each scalar setter goes through the
 * Notifier base's SetProperty, while the two collection properties wrap the current figure in a
 * fresh single-element PathFigureCollection each time they are read.
 */
using System.Windows;
using System.Windows.Media;
using JALDATIX.Standard.Classes;
using Newtonsoft.Json;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;

namespace CALLAREL.Wpf.Controls
{
    public class ValueRangePathItem : Notifier
    {
        InterpretationValueRange _ValueRange;
        PathFigure _PathFigure;
        PathFigure _PathFigureForHighlight;
        bool _IsBottomHalf;
        HorizontalAlignment _TextAlignment;

        public InterpretationValueRange ValueRange
        {
            get { return _ValueRange; }

            set { SetProperty(ref _ValueRange, value); }
        }

        public PathFigure PathFigure
        {
            get { return _PathFigure; }

            set { SetProperty(ref _PathFigure, value); }
        }

        public PathFigure PathFigureForHighlight
        {
            get { return _PathFigureForHighlight; }

            set { SetProperty(ref _PathFigureForHighlight, value); }
        }

        /// <summary>
        /// Builds a new collection on every read, holding only the current PathFigure; changes made
        /// to the returned collection are not kept, so replace the figure through the PathFigure
        /// setter instead.
        /// </summary>
        public PathFigureCollection PathFigureCollection
        {
            get 
            {
                var results = new PathFigureCollection();
                results.Add(PathFigure);
                return results;            
            }
        }

        /// <summary>
        /// Built the same way as PathFigureCollection, but around the highlight figure.
        /// </summary>
        public PathFigureCollection PathFigureForHighlightCollection
        {
            get
            {
                var results = new PathFigureCollection();
                results.Add(PathFigureForHighlight);
                return results;
            }
        }

        public bool IsBottomHalf
        {
            get { return _IsBottomHalf; }

            set { SetProperty(ref _IsBottomHalf, value); }
        }

        public HorizontalAlignment TextAlignment
        {
            get { return _TextAlignment; }

            set { SetProperty(ref _TextAlignment, value); }

        }

        /// <summary>
        /// Assigns through the public properties so every value passes through SetProperty; with
        /// the optional arguments left out, the item is in the top half and its text is centred.
        /// </summary>
        public ValueRangePathItem(InterpretationValueRange valueRange, PathFigure pathFigure, PathFigure pathFigureForHighlight, bool isBottomHalf = false, HorizontalAlignment textAlignment = HorizontalAlignment.Center)
        {
            ValueRange = valueRange;
            PathFigure = pathFigure;
            PathFigureForHighlight = pathFigureForHighlight;
            IsBottomHalf = isBottomHalf;
            TextAlignment = textAlignment;
        }
    }
}
