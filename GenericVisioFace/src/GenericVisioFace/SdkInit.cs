/*
 * Starts the camera SDK and wraps each camera it reports in a VisioFace, echoing progress to the
 * console through the shared logger. Init subscribes the console writer and initializes the SDK.
 * Close terminates the SDK and removes that subscription, so each Init should be paired with one
 * Close or every log line is printed once more per extra subscription.
 */
using System;
using System.Collections.Generic;

namespace GenericVisioFace {
	public class SdkInit {
		public List<VisioFace> Init() {
			Logger.Inst.LogEvent += WriteLogToConsole;
			List<VisioFace> result = new List<VisioFace>();
			// SdkErrorCheck only logs the outcome, so a failed call does not stop Init; later
			// steps run with whatever values the calls returned.
			SdkErrorCheck(EDSDK.EdsInitializeSDK(), "EdsInitializeSDK");
			IntPtr list;
			SdkErrorCheck(EDSDK.EdsGetCameraList(out list), "EdsGetCameraList");
			int count;
			SdkErrorCheck(EDSDK.EdsGetChildCount(list, out count), "EdsGetChildCount");
            Logger.Inst.Logline("Detected Cameras:{0}", count);
            for (int i=0;i<count;i++) {
				IntPtr cptr;
				SdkErrorCheck(EDSDK.EdsGetChildAtIndex(list, i, out cptr), "EdsGetChildAtIndex");
				EDSDK.EdsDeviceInfo devinfo;
				SdkErrorCheck(EDSDK.EdsGetDeviceInfo(cptr, out devinfo), "EdsGetDeviceInfo");
				VisioFace cam = new VisioFace (cptr) {
					Name=devinfo.szDeviceDescription
				};
				result.Add(cam);
				Logger.Inst.Logline("CAM_Index: {0}",i);
				Logger.Inst.Logline("NAME: {0}",devinfo.szDeviceDescription);
				Logger.Inst.Logline("DeviceSubType: {0}",devinfo.DeviceSubType);
			}
			// Only the list reference is released here, while each child pointer has been handed
			// to its VisioFace.
			EDSDK.EdsRelease (list);
			return result;
        }
        //our dedicated listener(subscriber)
        private void WriteLogToConsole (object sender, Logger.LogEventArgs args) {
			//this syntax handles any kind of new line so long as you have it at the end of yours
			Console.Write(args.message);
		}

		public void Close() {
			EDSDK.EdsTerminateSDK();
			Logger.Inst.LogEvent -= WriteLogToConsole;
		}

		void SdkErrorCheck (uint err, string name) {
			if (err == EDSDK.EDS_ERR_OK) {
                Logger.Inst.Logline("SDK Call Success:{0}",name);
                
            } else {
                Logger.Inst.Logline("SDK Call Failed:{0}",name);
            }
			
		}
	}
}
