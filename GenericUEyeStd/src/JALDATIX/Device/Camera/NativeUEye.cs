/*
 * Drives a uEye camera through direct native API calls. Open initializes the handle and can apply
 * an INI-style parameter file. It then allocates one image buffer sized from the width, height and
 * bit-depth fields and makes it the camera's active memory. StartLive or StartCaptureLoop start
 * capture and one background task. That task waits for the frame event, copies the shared buffer,
 * swaps channel order, rotates the image and raises OnFrameReady. Close stops the task before it
 * releases the buffer and handle, because the loop reads both.
 */
using JALDATIX.Device.Camera.UEye;
using GenericCameraStd;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using UeyeCamera;

namespace JALDATIX.Device.Camera
{
    /// <summary>
    /// Native-API-Implementierung für uEye (ueye_api.dll).
    /// - Kein delegate-Marshalling für Kamera-/Live-Callbacks (vermeidet Crashs im Freeze-Szenario).
    /// - Kapselt IS_InitCamera/IS_ExitCamera/IS_AllocImageMem/IS_FreezeVideo/IS_SetExposureTime.
    /// - Threads: ein (!) Capture-Thread pro Kamera, kontrollierbar via Start/Stop.
    /// </summary>
    public abstract class NativeUEye
    {
        #region Konstruktor

        protected NativeUEye()
        {

        }

        #endregion Konstruktor

        #region Felder

        /// <summary>
        /// Camera handle from InitCamera. Zero means not open, and both Open's failure path and
        /// Close set it back to zero.
        /// </summary>
        private IntPtr _hCam = IntPtr.Zero;
        /// <summary>
        /// Native image buffer and its id from AllocImageMem. The capture loop copies from here and
        /// skips a frame while the pointer is zero.
        /// </summary>
        private IntPtr _pMem = IntPtr.Zero;
        private int _memId;
        /// <summary>
        /// Set by StartCaptureLoop and cleared by StopCaptureLoop. CaptureLoop reads this field on
        /// every pass, so it must stay set until the task has ended.
        /// </summary>
        private CancellationTokenSource _cts;
        private Task _captureTask;

        // Beispiel: 1280x1024, 24 Bit (passe an dein Setup an oder lade aus INI/Status)
        private int _width = 1280;
        private int _height = 1024;
        /// <summary>
        /// With the defaults 1280 x 1024 at 24 bits, the image memory and each copied frame are
        /// 1280 * 1024 * 3 = 3,932,160 bytes.
        /// </summary>
        private int _bpp = 24;

        #endregion Felder

        #region Frame-Event

        // Wird bei jedem fertigen Frame gefeuert (Thread-Kontext: Capture-Thread)
        public event FrameReadyHandler OnFrameReady;
        public delegate void FrameReadyHandler(Frame frame);

        #endregion Frame-Event

        #region Methoden

        // --------------------------
        // Open / Close
        // --------------------------
        public bool Open(string configurationFilepath = null)
        {
            // A non-zero status from InitCamera returns false without throwing. Every later
            // failure in Open surfaces as an exception instead.
            if (UeyeApi.InitCamera(ref _hCam, IntPtr.Zero) != 0) return false;
            System.Threading.Thread.Sleep(100);
            try
            {
                // 1) Optional: Konfiguration laden (INI)
                if (!string.IsNullOrEmpty(configurationFilepath))
                {
                    if (!LoadConfiguration(configurationFilepath))
                    {
                        throw new Exception("Configuration load failed.");
                    }
                    // Auto-exit is enabled only when a configuration file was given and applied.
                    UeyeApi.EnableAutoExit(_hCam, 1);
                }

                // 2) Speicher besorgen und mit Kamera verknüpfen
                if (!AllocateMemory()) throw new Exception("Memory allocation failed.");

                return true;
            }
            catch
            {
                // Aufräumen
                if (_hCam != IntPtr.Zero)
                {
                    // Any failure after init releases the handle and rethrows the original
                    // exception, so the caller never keeps a half-opened camera.
                    UeyeApi.ExitCamera(_hCam);
                    _hCam = IntPtr.Zero;
                }
                throw;
            }
        }

        protected bool AllocateMemory()
        {
            // The size comes from the fixed _width, _height and _bpp fields, not from the sensor
            // configuration just loaded. A different format therefore needs different field
            // values.
            if (UeyeApi.AllocImageMem(_hCam, _width, _height, _bpp, out _pMem, out _memId) != 0) return false;
            return UeyeApi.SetImageMem(_hCam, _pMem, _memId) == 0;
        }

        // --------------------------
        // Live-Video/Freeze Steuerung
        //  - Zusätzlich läuft ein Capture-Thread, der auf jedes neue Bild wartet,
        //    es aus dem Bildspeicher kopiert und als Frame weiterreicht. Dadurch arbeiten wir
        //    komplett ohne Kamera-Event-Callback/-Delegate → robust auch beim „camera freeze“.
        // --------------------------
        public Task<bool> StartLiveAsync()
        {
            // Runs the blocking call on a thread-pool thread; the other Async methods follow the
            // same pattern.
            return Task.Run<bool>(() => StartLive());
        }

        public bool StartLive(bool autoStartCapture = true)
        {
            // Returns true only when FreezeVideo reports 0. The capture loop starts only in that
            // case, and only when autoStartCapture is set.
            int ret = UeyeApi.FreezeVideo(_hCam, UeyeApi.Wait);
            if (autoStartCapture && ret == 0)
            {
                StartCaptureLoop();
            }
            return ret == 0;
        }

        public Task<bool> StopLiveAsync()
        {
            return Task.Run<bool>(() => StopLive());
        }

        public bool StopLive()
        {
            // StopCaptureLoop does nothing when no loop is running, so StopLive can also follow an
            // explicit StopCaptureLoop, as Close does.
            StopCaptureLoop();
            return UeyeApi.StopLiveVideo(_hCam, UeyeApi.Wait) == 0;
        }

        // --------------------------
        // Capture-Thread kontrollieren
        // --------------------------
        public Task StartCaptureLoopAsync()
        {
            return Task.Run(StartCaptureLoop);
        }

        public void StartCaptureLoop()
        {
            // Enables event 2, the event CaptureLoop waits on, before continuous capture starts.
            UeyeApi.EnableEvent(_hCam, 2);
            UeyeApi.CaptureVideo(_hCam, UeyeApi.Wait);
            // A new token source is created for each start. The token given to Task.Run only keeps
            // the task from starting if it is already cancelled; the loop itself polls _cts.
            _cts = new CancellationTokenSource();
            _captureTask = Task.Run(CaptureLoop, _cts.Token);
        }

        public void StopCaptureLoop()
        {
            if (_cts != null)
            {
                // Cancel only sets the flag. The loop sees it after its current WaitEvent returns,
                // so Wait can block for up to the 1000 ms timeout plus frame processing.
                _cts.Cancel();
                _captureTask?.Wait();
                _cts.Dispose();
                // Cleared only after the task has finished, because CaptureLoop reads _cts on
                // every pass.
                _cts = null;
            }
        }

        private void CaptureLoop()
        {
            while (!_cts.IsCancellationRequested)
            {
                // Waits up to 1000 ms for the frame event (2); a timeout or a freed buffer just
                // loops again without delivering a frame.
                if (UeyeApi.WaitEvent(_hCam, 2, 1000) == 0 && _pMem != IntPtr.Zero)
                {
                    // With _bpp 24 this is 3 bytes per pixel. The copy reads exactly width *
                    // height * bytesPerPixel bytes, the size allocated in AllocateMemory.
                    int bytesPerPixel = _bpp / 8;
                    byte[] buffer = new byte[_width * _height * bytesPerPixel];
                    Marshal.Copy(_pMem, buffer, 0, buffer.Length);
                    // The channel swap runs before the rotation. Both steps return new arrays of
                    // the same length.
                    buffer = ConvertToRGB24(buffer, _width, _height, bytesPerPixel);
                    buffer = Rotate270(buffer, _width, _height, bytesPerPixel);
                    Frame frame = new Frame(buffer, _height, _width, _bpp, FrameType.Standard);
                    // Handlers run on the capture task, and the next WaitEvent starts only after
                    // they return, so slow handlers lower the delivered frame rate.
                    OnFrameReady?.Invoke(frame);
                }
            }
        }

        public Task CloseAsync()
        {
            return Task.Run(Close);
        }

        public void Close()
        {
            // 1) Capture-Thread beenden
            StopCaptureLoop();

            // 2) Video stoppen (optional)
            StopLive();

            // 3) Speicher freigeben
            if (_pMem != IntPtr.Zero)
            {
                // Freed only after the capture task was stopped above, since the loop copies from
                // this buffer.
                UeyeApi.FreeImageMem(_hCam, _pMem, _memId);
                _pMem = IntPtr.Zero;
            }

            // 4) Kamera freigeben
            if (_hCam != IntPtr.Zero)
            {
                UeyeApi.ExitCamera(_hCam);
                _hCam = IntPtr.Zero;
            }
        }

        // --------------------------
        // Konfiguration laden
        //  - INI-ähnliches Textformat (wie von IS_ParameterSet / Wizard exportiert)
        // --------------------------
        public bool LoadConfiguration(string filePath)
        {
            // Throws FileNotFoundException rather than returning false. The method either returns
            // true or throws.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                throw new FileNotFoundException("Configuration file not found", filePath);

            // 1) Sensorkonfiguration (Format/Binning/Subsampling)
            var ini = LoadIni(filePath);

            // A missing section gives null, and GetValueOrDefault then returns each default, e.g.
            // 0 for all five sensor values.
            var sensor = ini.ContainsKey("Sensor_Config") == true ? ini["Sensor_Config"] : null;
            // int.Parse throws FormatException for text such as "1.5", and the exception
            // propagates out of Open.
            int format_id = int.Parse(GetValueOrDefault(sensor, "Format ID", "0"));
            int sub_sampling = int.Parse(GetValueOrDefault(sensor, "Subsampling", "0"));
            int bin = int.Parse(GetValueOrDefault(sensor, "Binning", "0"));
            int scaling = int.Parse(GetValueOrDefault(sensor, "Scaler", "0"));
            int param_media_id = int.Parse(GetValueOrDefault(sensor, "Param Media ID", "0"));

            // IS_SetSensorConfiguration
            int st1 = UeyeApi.SetSensorConfiguration(_hCam, scaling, format_id, sub_sampling, bin);
            if (st1 != 0)
                throw new Exception($"IS_SetSensorConfiguration failed (ret={st1}).");

            // 2) Pixelclock aus "Misc"
            var misc = ini.ContainsKey("Misc") == true ? ini["Misc"] : null;
            int pixClk = int.Parse(GetValueOrDefault(misc, "Pixel clock", "10"));
            
            int st2 = UeyeApi.SetPixelClock(_hCam, pixClk);
            if (st2 != 0)
                throw new Exception($"IS_SetPixelClock failed (ret={st2}).");

            // 3) Belichtung aus "Misc"
            double exposure = double.Parse(GetValueOrDefault(misc, "Exposure", "0.1"), CultureInfo.InvariantCulture);
            int st3; double newExposure;
            // The value the camera actually applied comes back in newExposure. The requested value
            // is parsed with the invariant culture, so "0.1" works under any locale.
            st3 = UeyeApi.SetExposureTime(_hCam, exposure, out newExposure);
            if (st3 != 0)
                throw new Exception($"IS_SetExposureTime failed (ret={st3}).");

            // 4) Blöcke (Analog/Master) – min./max./incr.
            var block = ini.ContainsKey("Block_0") == true ? ini["Block_0"] : null;
            // Defaults are 25.0 for both increment values and the minimum frame rate, and 40.0 for
            // the maximum.
            double fA = double.Parse(GetValueOrDefault(block, "Incr. Frame A", "25.0"), CultureInfo.InvariantCulture);
            double fB = double.Parse(GetValueOrDefault(block, "Incr. Frame B", "25.0"), CultureInfo.InvariantCulture);
            double min_framerate = double.Parse(GetValueOrDefault(block, "Min. Framerate", "25.0"), CultureInfo.InvariantCulture);
            double max_framerate = double.Parse(GetValueOrDefault(block, "Max. Framerate", "40.0"), CultureInfo.InvariantCulture);
            // Both SetAutoParameter calls run before either status is checked. The second is
            // applied even when the first failed, and result1 is reported first.
            int result1 = UeyeApi.SetAutoParameter(_hCam, 34818, ref fA, ref fB);
            int result2 = UeyeApi.SetAutoParameter(_hCam, 34816, ref min_framerate, ref max_framerate);

            if (result1 != 0)
                throw new Exception($"IS_SetFrameRate failed (ret={result1}).");

            if (result2 != 0)
                throw new Exception($"IS_SetFrameRate failed (ret={result2}).");

            return true;
        }

        /// <summary>
        /// Liest einen INI-artigen Text und liefert: {Section: {Key: Value}}
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> LoadIni(string path)
        {
            // Section and key lookups ignore case, so "[misc]" or "pixel clock" match the names
            // LoadConfiguration asks for.
            var result = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            string currentSection = null;

            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                if (line.Length == 0) continue;
                if (line.StartsWith(";") || line.StartsWith("#")) continue;

                // A repeated section header replaces the earlier dictionary, so only keys after
                // the last occurrence survive.
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    currentSection = line.Substring(1, line.Length - 2).Trim();
                    result[currentSection] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    continue;
                }

                // Lines before the first section header are dropped, as are lines without '='.
                if (currentSection != null)
                {
                    // Splits at the first '=' only: "Key = a=b" gives key "Key" and value "a=b". A
                    // repeated key overwrites the earlier value.
                    var kv = line.Split(new[] { '=' }, 2);
                    if (kv.Length == 2)
                    {
                        result[currentSection][kv[0].Trim()] = kv[1].Trim();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns defVal when the dictionary is null or lacks the key, so callers can pass a
        /// missing section straight in.
        /// </summary>
        static string GetValueOrDefault(Dictionary<string, string> dict, string key, string defVal)
            => (dict != null && dict.TryGetValue(key, out var v)) ? v : defVal;

        #endregion Methoden

        #region Bildverarbeitung

        // --------------------------
        // Bildverarbeitungsmethoden
        // --------------------------
        public static byte[] Rotate270(byte[] src, int width, int height, int bpp)
        {
            // Turns the image 90 degrees counterclockwise into a new array of the same size, with
            // bpp in bytes per pixel. A 1280 x 1024 input becomes 1024 wide and 1280 tall. Source
            // pixel (0,0) lands at (0,1279), the bottom-left, and source (1279,0) lands at (0,0).
            byte[] dst = new byte[src.Length];
            int newWidth = height;
            int newHeight = width;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int srcIdx = (y * width + x) * bpp;
                    int dstX = y;
                    int dstY = (newHeight - 1 - x);
                    int dstIdx = (dstY * newWidth + dstX) * bpp;
                    for (int j = 0; j < bpp; j++)
                        dst[dstIdx + j] = src[srcIdx + j];
                }
            }
            return dst;
        }

        private byte[] ConvertToRGB24(byte[] src, int width, int height, int bpp)
        {
            byte[] dst = new byte[src.Length];
            // bpp is in bytes per pixel. Bytes 0 and 2 of each pixel swap places and byte 1 stays,
            // so B=10, G=20, R=30 becomes 30, 20, 10. With bpp 4 the fourth byte is copied
            // unchanged.
            for (int i = 0; i < src.Length; i += bpp)
            {
                // uEye: BGR(A) → wir wollen RGB24
                dst[i] = src[i + 2];     // R
                dst[i + 1] = src[i + 1]; // G
                dst[i + 2] = src[i];     // B
                if (bpp == 4) dst[i + 3] = src[i + 3]; // Alpha bleibt gleich
            }
            return dst;
        }

        #endregion Bildverarbeitung
    }
}
