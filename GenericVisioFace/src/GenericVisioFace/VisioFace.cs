/*
 * Drives one camera through EDSDK: it opens and closes the session, takes pictures, streams
 * live-view frames and switches lights through a VFlit object. The constructor registers native
 * callbacks, and Open must succeed before Shot, StartLive, StopLive or Close do anything. A shot
 * stops live view and sends the capture command. The camera later reports the new file through the
 * object callback, where receive downloads it, raises ImageTakenEvent and restarts live view if it
 * was on. Live view starts when the PC bit of the output-device property is written; the resulting
 * property event starts Loop on a new thread, which raises LiveViewFrameEvent until StopLive
 * clears LiveViewEnabled under liveViewLock.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;
using Microsoft.IO;
using App.Text;


namespace GenericVisioFace
{
	public class VisioFace
	{
		public class ImageEventArgs : EventArgs
		{
			/// <summary>
			/// Each handler receives a fresh Bitmap copy that this class never disposes, so
			/// disposal is left to subscribers. In LiveViewFrameEvent, null signals that live view
			/// has ended.
			/// </summary>
			public Bitmap bitmap { get; set; }
		}
		public class CameraErrorEventArgs : EventArgs
		{
			public uint ErrorCode { get; set; }
		}

		/// <summary>
		/// Native camera reference passed to the constructor and used by every SDK call here; this
		/// class never releases it.
		/// </summary>
		private IntPtr camera = IntPtr.Zero;
		public string Name { get; set; }

		public static uint ErrorCode_AutoFocus = 36097;

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool GetDiskFreeSpace(string lpRootPathName, out uint lpSectorsPerCluster, out uint lpBytesPerSector,
			out uint lpNumberOfFreeClusters, out uint lpTotalNumberOfClusters);

		public event EventHandler<ImageEventArgs> ImageTakenEvent;
		void OnImageTaken(ImageEventArgs args)
		{
			if (this.ImageTakenEvent != null)
				this.ImageTakenEvent(this, args);
		}

		public event EventHandler<ImageEventArgs> LiveViewFrameEvent;
		void OnLiveViewFrame(ImageEventArgs args)
		{
			if (this.LiveViewFrameEvent != null)
				this.LiveViewFrameEvent(this, args);
		}

		public event EventHandler<CameraErrorEventArgs> CameraErrorEvent;
		void OnCameraError(uint error)
		{
			if (this.CameraErrorEvent != null)
				this.CameraErrorEvent(this, new CameraErrorEventArgs { ErrorCode = error });
		}

		/// <summary>
		/// The delegates are kept in fields so they stay reachable as long as this object does,
		/// while the native side still holds pointers to them.
		/// </summary>
		private EDSDK.EdsStateEventHandler handleCameraStatechanged;
		private EDSDK.EdsPropertyEventHandler handlePropertyChanged;
		private EDSDK.EdsObjectEventHandler handleObjectTransferred;

		public VisioFace(IntPtr cameraDev)
		{
			camera = cameraDev;
			Init();
		}

		/// <summary>
		/// Errors from registration are only logged by CheckError, so construction carries on even
		/// if a handler was not installed.
		/// </summary>
		void Init()
		{
			//------------------------------set a event handler to trap events from camera................
			this.handleCameraStatechanged = new EDSDK.EdsStateEventHandler(CameraStatechangedHandler);
			// The camera pointer doubles as the callback context here; the handlers ignore
			// inContext and use this.camera.
			CheckError(EDSDK.EdsSetCameraStateEventHandler(this.camera, EDSDK.StateEvent_All, this.handleCameraStatechanged, this.camera), StringTable.CachedString151());
			this.handlePropertyChanged = new EDSDK.EdsPropertyEventHandler(PropertyChangedHandler);
			CheckError(EDSDK.EdsSetPropertyEventHandler(this.camera, EDSDK.PropertyEvent_All, this.handlePropertyChanged, this.camera), StringTable.CachedString152());
			this.handleObjectTransferred = new EDSDK.EdsObjectEventHandler(ObjectTransferredHandler);
			CheckError(EDSDK.EdsSetObjectEventHandler(this.camera, EDSDK.ObjectEvent_All, this.handleObjectTransferred, IntPtr.Zero), StringTable.CachedString153());
		}

		uint CameraStatechangedHandler(uint inEvent, uint inParameter, IntPtr inContext)
		{
			Logger.Inst.Logline(StringTable.CachedString154(), inEvent, inParameter);

			// The SDK is asked to extend the shutdown timer every time the camera warns that it
			// will soon shut down.
			if (inEvent == EDSDK.StateEvent_WillSoonShutDown)
			{
				// keep the camera from shutting down
				CheckError(EDSDK.EdsSendCommand(this.camera, EDSDK.CameraCommand_ExtendShutDownTimer, 0), StringTable.CachedString155());
			}

			return 0;
		}

		/// <summary>
		/// Both transfer events download the item through receive and cancel the download if
		/// receive reports false. Every non-null inRef is released afterwards, whichever event
		/// arrived.
		/// </summary>
		uint ObjectTransferredHandler(uint inEvent, IntPtr inRef, IntPtr inContext)
		{
			switch (inEvent)
			{
				case EDSDK.ObjectEvent_DirItemCreated:
					{
						Logger.Inst.Logline(StringTable.CachedString156(), inEvent);
						if (!receive(inRef))
							EDSDK.EdsDownloadCancel(inRef); // EDS_ERR_COMM_BUFFER_FULL, se ha perdido un'immagine
						break;
				}
				case EDSDK.ObjectEvent_DirItemRequestTransfer:
				{
					Logger.Inst.Logline(StringTable.CachedString157(), inEvent);
					if (!receive(inRef))
						EDSDK.EdsDownloadCancel(inRef); // EDS_ERR_COMM_BUFFER_FULL, se ha perdido un'immagine
					break;
				}
				default:
				{
						Logger.Inst.Logline(StringTable.CachedString158(), inEvent);
						break;
				}
			}
				

			if (inRef != IntPtr.Zero)
				EDSDK.EdsRelease(inRef);

			return 0;
		}
		uint PropertyChangedHandler(uint inEvent, uint inPropertyID, uint inParameter, IntPtr inContext)
		{
			// Only a change of the output device starts the frame loop, and only once per
			// StartLive: broadcastLiveView is cleared before the thread starts, so later changes
			// of the same property do not start a second Loop.
			if (inEvent == EDSDK.PropertyEvent_PropertyChanged)
			{
				if (inPropertyID == EDSDK.PropID_Evf_OutputDevice)
				{
					Logger.Inst.Logline(StringTable.CachedString159(), inEvent, inPropertyID, inParameter);
					if (broadcastLiveView)
					{
						broadcastLiveView = false;
						new System.Threading.Thread(Loop).Start();
					}
				}
				else
				{
					Logger.Inst.Logline(StringTable.CachedString160(), inEvent, inPropertyID, inParameter);
				}
			}
			else
			{
				Logger.Inst.Logline(StringTable.CachedString161(), inEvent, inPropertyID, inParameter);
			}

			return 0;
		}
		/// <summary>
		/// Returns false for folders and empty items, or when the memory stream or the download
		/// fails; the caller then cancels the transfer. On success the item is deleted from the
		/// camera and the image is raised as an event.
		/// </summary>
		private bool receive(IntPtr dirItem)
		{
			// Get directory item information
			EDSDK.EdsDirectoryItemInfo dirItemInfo;
			EDSDK.EdsGetDirectoryItemInfo(dirItem, out dirItemInfo);

			if (dirItemInfo.isFolder == 1 ||
				dirItemInfo.Size == 0)
				return false;

			// create file stream for transfer destination
			IntPtr stream;
			if (EDSDK.EdsCreateMemoryStream(dirItemInfo.Size, out stream) != EDSDK.EDS_ERR_OK)
			{
				// Live view was stopped by Shot, so each failure path after this point restarts it
				// before returning.
				if (waslive)
					StartLive();
				return false;
			}

			// download
			if (EDSDK.EdsDownload(dirItem, dirItemInfo.Size, stream) != EDSDK.EDS_ERR_OK)
			{
				EDSDK.EdsRelease(stream);
				if (waslive)
					StartLive();
				return false;
			}
			// The SDK stream is the source of the bytes. They are copied into a managed array
			// before the stream is released a few lines below.
			EDSDK.EdsDownloadComplete(dirItem);

			//Createa  byte buffer, pin it and pass its pointer to the SDK
			byte[] buffer = new byte[dirItemInfo.Size];
			GCHandle pinBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			IntPtr pointer;
			EDSDK.EdsGetPointer(stream, out pointer); // Fills the pointer with a pointer to the EDSDK managed buffer
			System.Runtime.InteropServices.Marshal.Copy(pointer, buffer, 0, (int)dirItemInfo.Size); //Copies the data from the pointer to our byte buffer
			pinBuffer.Free(); //Free the pinned memory

			// Delete original item form the camera
			EDSDK.EdsDeleteDirectoryItem(dirItem);

			EDSDK.EdsRelease(stream);

			try
			{
				// GDI+ requires the source stream to stay open for a Bitmap's lifetime, so a copy
				// is raised, letting ms and objBitmap be disposed here.
				using (MemoryStream ms = new MemoryStream(buffer))
				{
					Bitmap objBitmap = new Bitmap(ms);
					OnImageTaken(new ImageEventArgs { bitmap = new Bitmap(objBitmap) });
					objBitmap.Dispose();
				}
			}
			catch (ArgumentException)
			{
				// A format that Bitmap cannot decode, such as RAW, raises no image event.
			}

			if (waslive)
				StartLive();

			return true;
		}

		// Open the camera session
		public void Open()
		{
            // sessionOpen becomes true only on EDS_ERR_OK. Every public camera operation returns early
            // while sessionOpen is false.
            uint error = EDSDK.EdsOpenSession(camera);
            CheckError(error, StringTable.CachedString162());
            // visiolite is recreated on every successful open, closing any previous instance
            // first.
            if (error == EDSDK.EDS_ERR_OK)
			{
                sessionOpen = true;
				if (visiolite != null)
					visiolite.Close();
				visiolite = new VFlit();
				SetValues();
            }
		}

		IsoSpeed iso;
		public IsoSpeed IsoSpeed { get { return iso; } set { iso = value; } }
		MeteringMode metering;
		public MeteringMode MeteringMode { get { return metering; } set { metering = value; } }
		WhiteBalance whitebalance;
		public WhiteBalance WhiteBalance { get { return whitebalance; } set { whitebalance = value; } }
		WhiteBalanceEvf whitebalanceevf;
		public WhiteBalanceEvf WhiteBalanceEvf { get { return whitebalanceevf; } set { whitebalanceevf = value; } }
		Aperture aperture;
		public Aperture Aperture { get { return aperture; } set { aperture = value; } }
		ShutterSpeed shutterspeed;
		public ShutterSpeed ShutterSpeed { get { return shutterspeed; } set { shutterspeed = value; } }
		AFmode aFmode;
		public AFmode AFmode { get { return aFmode; } set { aFmode = value; } }
		ExpCompensation expCompensation;
		public ExpCompensation ExpCompensation { get { return expCompensation; } set { expCompensation = value; } }
		ImageQuality imagequality;
		public ImageQuality ImageQuality { get { return imagequality; } set { imagequality = value; } }

		/// <summary>
		/// Each wrapper is built from the camera, reading its current setting. SaveTo_Host makes
		/// captures arrive through the object callback instead of staying on the card.
		/// </summary>
		void SetValues()
		{
			if (sessionOpen)
			{
				//fetch current camera settings
				IsoSpeed = new IsoSpeed(this.camera);
				MeteringMode = new MeteringMode(this.camera);
				AFmode = new AFmode(this.camera);
				Aperture = new Aperture(this.camera);
				ShutterSpeed = new ShutterSpeed(this.camera);
				WhiteBalance = new WhiteBalance(this.camera);
				WhiteBalanceEvf = new WhiteBalanceEvf(this.camera);
				ExpCompensation = new ExpCompensation(this.camera);
				ImageQuality = new ImageQuality(this.camera);

				//save captured images to the host
				EDSDK.EdsSetPropertyData(camera, EDSDK.PropID_SaveTo, 0, System.Runtime.InteropServices.Marshal.SizeOf(typeof(uint)), EDSDK.EdsSaveTo_Host);

				UpdateCapacity();
			}
		}

		/// <summary>
		/// Reports free space on the drive holding the application's base directory to the camera.
		/// For example, 512 bytes per sector and 1,000,000 free clusters are passed as those two
		/// fields with Reset set to 1. The call runs on open and before every shot.
		/// </summary>
		void UpdateCapacity()
		{
			uint SectorsPerCluster;
			uint BytesPerSector;
			uint NumberOfFreeClusters;
			uint TotalNumberOfClusters;
			
			GetDiskFreeSpace(Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory),
				out SectorsPerCluster, out BytesPerSector,
				out NumberOfFreeClusters, out TotalNumberOfClusters);

			Logger.Inst.Logline(StringTable.CachedString163(), NumberOfFreeClusters);

			EDSDK.EdsCapacity capacity = new EDSDK.EdsCapacity
			{
				BytesPerSector = (int)(BytesPerSector < 0 ? Int32.MaxValue : BytesPerSector),
				NumberOfFreeClusters = (int)(NumberOfFreeClusters < 0 ? Int32.MaxValue : NumberOfFreeClusters),
				Reset = 1
			};
			EDSDK.EdsSetCapacity(camera, capacity);
		}

		/// <summary>
		/// Runs on its own thread, started from PropertyChangedHandler. streaming tells StopLive
		/// whether it must wait. LiveViewEnabled is checked under the lock at the top of each pass.
		/// On exit the loop sends a null frame and pulses waiters, so StopLive's Wait can return
		/// early.
		/// </summary>
		void Loop()
		{
			lock (liveViewLock)
			{
				streaming = true;
			}
			while (true)
			{
				lock (liveViewLock)
				{
					if (!LiveViewEnabled)
					{
						OnLiveViewFrame(new ImageEventArgs { bitmap = null });
						Logger.Inst.Logline(StringTable.CachedString167());
						Monitor.PulseAll(liveViewLock);
						streaming = false;
						break;
					}
				}
				
				IntPtr stream = IntPtr.Zero;
				EDSDK.EdsCreateEvfImageRef(LVStream, out stream);

				// If the frame could not be downloaded, the reference is released and the loop
				// tries again at once.
				if (EDSDK.EdsDownloadEvfImage(camera, stream) != EDSDK.EDS_ERR_OK)
				{
					EDSDK.EdsRelease(stream);
					continue;
				}
				// The SDK writes each frame into LiveViewImageBuffer through LVStream, so the
				// frame is decoded straight from that pinned array.
				using (var mStream = recyclableMemoryStreamManager.GetStream(LiveViewImageBuffer))
				using (var bitmap = new System.Drawing.Bitmap(mStream))
				{
					OnLiveViewFrame(new ImageEventArgs { bitmap = new Bitmap(bitmap) });
				}
				EDSDK.EdsRelease(stream);
			}
		}

		/// <summary>
		/// Order matters: the buffer is pinned and LVStream created before the output device is
		/// switched, because Loop reads from them as soon as the property event arrives.
		/// </summary>
		public void StartLive()
		{
			if (!this.sessionOpen)
				return;

			lock (liveViewLock)
			{
				if (LiveViewEnabled)
					return;
				LiveViewEnabled = true;
			}
			LiveViewImagePinned = GCHandle.Alloc(LiveViewImageBuffer, GCHandleType.Pinned);
			CheckError(EDSDK.EdsCreateMemoryStreamFromPointer(LiveViewImagePinned.AddrOfPinnedObject(), LiveViewBufferSize, out this.LVStream), StringTable.CachedString165());

			EDSDK.EdsSetPropertyData(camera, EDSDK.PropID_Evf_Mode, 0, System.Runtime.InteropServices.Marshal.SizeOf(typeof(uint)), 1);

			uint propValue;
			EDSDK.EdsGetPropertyData(camera, EDSDK.PropID_Evf_OutputDevice, 0, out propValue);
			propValue |= EDSDK.EvfOutputDevice.PC;

			// This is set before the property write so that the change event that follows finds it
			// and starts Loop.
			broadcastLiveView = true;

			CheckError(EDSDK.EdsSetPropertyData(camera, EDSDK.PropID_Evf_OutputDevice, 0, System.Runtime.InteropServices.Marshal.SizeOf(typeof(uint)), propValue),
			 StringTable.CachedString166());
		}

		/// <summary>
		/// LiveViewEnabled and streaming are read and written only under liveViewLock. They are
		/// shared by callers, the SDK callback thread and the Loop thread.
		/// </summary>
		bool streaming;
		bool broadcastLiveView;
		bool LiveViewEnabled;

		/// <summary>
		/// 512 KiB, the fixed size of the array bound to LVStream and of the stream created over
		/// it.
		/// </summary>
		const uint LiveViewBufferSize = 524288;
		byte[] LiveViewImageBuffer = new byte[LiveViewBufferSize];
		GCHandle LiveViewImagePinned;
		IntPtr LVStream = IntPtr.Zero;
		object liveViewLock = new object();

		static RecyclableMemoryStreamManager recyclableMemoryStreamManager = new RecyclableMemoryStreamManager();

		VFlit visiolite;

		/// <summary>
		/// close the session gracefully
		/// </summary>
		public void Close()
		{
			if (sessionOpen)
			{
				// StopLive runs before sessionOpen is cleared, because it returns at once when the
				// session is closed.
				StopLive();
				CheckError(EDSDK.EdsCloseSession(this.camera), StringTable.CachedString164());
				if (visiolite != null)
				{
					visiolite.Close();
					visiolite = null;
				}
				sessionOpen = false;
			}
		}

		public void Shot()
		{
			if (sessionOpen)
			{
				// waslive records whether receive must restart live view once the picture arrives.
				// StopLive re-enters the same lock, which Monitor allows on the same thread.
				lock (liveViewLock)
                {
                    if (this.LiveViewEnabled)
                    {
                        waslive = true;
                        StopLive();
                    }
                    else
                        waslive = false;
                }
				UpdateCapacity();

				// A nonzero code goes to CameraErrorEvent. On success, no image is returned here;
				// it arrives later through ObjectTransferredHandler.
				var errCode = EDSDK.EdsSendCommand(camera, EDSDK.CameraCommand_TakePicture, (int)EDSDK.CameraState_UILock);
				if (errCode != 0)
                {
                    OnCameraError(errCode);
                }
            }
		}

        bool sessionOpen = false; //True if Camera is connected

		bool waslive;
		/// <summary>
		/// set the live view flag to false; this will terminate the frame fetch
		/// and report thread and will allow the internal structures to be cleaned up.
		/// we wait one second for the thread to terminate.
		/// </summary>
		public void StopLive()
		{
			if (!sessionOpen)
				return;
			lock (liveViewLock)
			{
				// Returning here when live view is already off keeps LVStream from being released
				// and the buffer from being unpinned a second time.
				if (!LiveViewEnabled)
					return;
				LiveViewEnabled = false;

                if (streaming)
                {
                    Logger.Inst.Logline(StringTable.CachedString168());
                    // Wait releases liveViewLock so Loop can take it, see LiveViewEnabled false,
                    // and pulse. If no pulse comes, cleanup still proceeds after the timeout.
                    Monitor.Wait(liveViewLock, 1000);
                    Logger.Inst.Logline(StringTable.CachedString169());
                }

			}
			EDSDK.EdsRelease(LVStream);
			LiveViewImagePinned.Free();
			
			uint propValue;
			EDSDK.EdsGetPropertyData(camera,
				 EDSDK.PropID_Evf_OutputDevice, 0, out propValue);
			// Only the PC bit is cleared, leaving any other output device bits as they were.
			propValue &= ~EDSDK.EvfOutputDevice.PC;
			EDSDK.EdsSetPropertyData(camera, EDSDK.PropID_Evf_OutputDevice, 0, System.Runtime.InteropServices.Marshal.SizeOf(typeof(uint)), propValue);
		}

		/// <summary>
		/// Appends one dash per depth level, then the item name and a separator string, to baseDir.
		/// For example, an item named X at depth 2 adds "--X" followed by the separator. Folders
		/// recurse into each child, releasing it after its subtree is done.
		/// </summary>
		void ShowDirectoryTreeRecursive(IntPtr child, ref string baseDir, int depth)
		{
			EDSDK.EdsDirectoryItemInfo child_info;
			EDSDK.EdsGetDirectoryItemInfo(child, out child_info);
			baseDir += new string('-', depth);
			baseDir += child_info.szFileName + StringTable.CachedString135();
			if (child_info.isFolder == 1) // Folder
			{
				int cnt;
				EDSDK.EdsGetChildCount(child, out cnt);
				for (int i = 0; i < cnt; i++)
				{
					IntPtr subChild;
					EDSDK.EdsGetChildAtIndex(child, i, out subChild);
					ShowDirectoryTreeRecursive(subChild, ref baseDir, depth + 1);
					EDSDK.EdsRelease(subChild);
				}
			}
		}

		/// <summary>
		/// Walks only the first volume (child index 0) of the camera, starting each top-level item
		/// at depth 0.
		/// </summary>
		public void ShowDirectories()
		{
			int cnt;
			EDSDK.EdsGetChildCount(camera, out cnt);

			IntPtr p;
			EDSDK.EdsGetChildAtIndex(camera, 0, out p);

			EDSDK.EdsVolumeInfo volInfo;
			EDSDK.EdsGetVolumeInfo(p, out volInfo);
			int cnt2;
			EDSDK.EdsGetChildCount(p, out cnt2);
			string baseDir = string.Empty;
			for (int i = 0; i < cnt2; i++)
			{
				IntPtr subChild2;
				EDSDK.EdsGetChildAtIndex(p, i, out subChild2);
				ShowDirectoryTreeRecursive(subChild2, ref baseDir, 0);
				EDSDK.EdsRelease(subChild2);
			}
			EDSDK.EdsRelease(p);
		}


		#region access 

		/// <summary>
		/// this method logs the Edsdk function return code together with an informational message.
		/// </summary>
		/// <param name="result">The Eds function call result.</param>
		/// <param name="info">Informational message: e.g. "EDSCreateMemoryStream".</param>
		private void CheckError(uint result, string info)
		{
			if (result != 0)
			{
				Logger.Inst.Logline(StringTable.CachedString170(), info, result);
				return;
			}
			Logger.Inst.Logline(StringTable.CachedString149(), info);
		}
		#endregion

		public override string ToString(){
			return Name;
		}


        /// <summary>
        /// All light methods do nothing while visiolite is null, that is, before a successful Open
        /// and after Close.
        /// </summary>
        public void ToggleBothLights()
        {
            if (visiolite != null)
            visiolite.ToggleBoth();
        }
        public void ToggleLeftLight()
        {
            if (visiolite != null)
                visiolite.ToggleLeft();
        }
        public void ToggleRightLight()
        {
            if (visiolite != null)
                visiolite.ToggleRight();
        }
        public void SetBothLights(bool onOff)
        {
            if (visiolite != null)
                visiolite.SetBoth(onOff);
        }
        public void SetLeftLight(bool onOff)
        {
            if (visiolite != null)
                visiolite.SetLeft(onOff);
        }
        public void SetRightLight(bool onOff)
        {
            if (visiolite != null)
                visiolite.SetRight(onOff);
        }
		}
	}
