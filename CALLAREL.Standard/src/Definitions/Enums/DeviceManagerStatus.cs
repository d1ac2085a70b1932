/*
 * Stages a device manager passes through while searching for, connecting and configuring probes
 * and cameras; Idle is the first member, so it is the default value.
 */
namespace CALLAREL.Standard.Definitions.Enums
{
    public enum DeviceManagerStatus
    {
        Idle,
        SearchingDevices,
        DetectingProbes,
        SearchingHandCamera,
        SearchingMDS3kCameras,
        ConnectingHandCamera,
        ConfiguringHandCamera,
        SearchingPorphyrinCamera,
        ConnectingPorphyrinCamera,
        ConfiguringPorphyrinCamera,
        SearchingVisioface,
        ConnectingVisioface,
        ConfiguringVisioface,
        SearchingWebcam
    }
}
