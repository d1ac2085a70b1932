/*
 * Pairs a first and a second skin type interpretation. Both are set by the constructor and can be
 * changed later through public setters, and neither value is checked.
 */
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Standard.Containers
{
    public class SkinTypeInterpretationGroup
    {
        public SkinTypeInterpretation FirstInterpretation { get; set; }
        public SkinTypeInterpretation SecondInterpretation { get; set; }

        public SkinTypeInterpretationGroup(SkinTypeInterpretation first, SkinTypeInterpretation second)
        {
            FirstInterpretation = first;
            SecondInterpretation = second;
        }
    }    
}
