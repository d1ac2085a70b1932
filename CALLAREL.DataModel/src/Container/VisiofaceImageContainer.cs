/*
 * Pairs a VisiofaceAngle with an image path; the constructor stores both as given, without
 * checking either value.
 */
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.DataModel.Container
{
    public class VisiofaceImageContainer
    {
        public VisiofaceAngle Angle { get; set; }

        public string ImagePath { get; set; }

        public VisiofaceImageContainer(VisiofaceAngle angle,
            string imagePath)
        {
            Angle = angle;
            ImagePath = imagePath;
        }
    }
}
