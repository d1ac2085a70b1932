/*
 * An analysis take type that adds no members of its own to VFAnalysisETakeBase.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;

namespace CALLAREL.DataModel.Entities;

public class VFWrinklesAnalysisETake : VFAnalysisETakeBase {
}
