/*
 * Message kinds of the image camera link, one byte each: requests 0 to 7, responses 10 and 11.
 */
namespace CALLAREL.Standard.Transport
{
    public enum ImgMsgKind : byte
    {
		// Requests
		Hello,
        StartLive,
		StopLive,
		CaptureRaw,
		SetBlueMode,
		SetRedMode,
		ButtonPressVisioscope,
		ButtonPressVisiopor,

		// Responses
		JpegFrame = 10,
		RawFrame = 11,
	}
}
