/*
 * An analysis take type that adds no members to VFAnalysisETakeBase.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables;

namespace CALLAREL.DataModel.Entities;

public class VFPoresAnalysisETake : VFAnalysisETakeBase {
}
