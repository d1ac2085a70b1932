// Stand-in for uEye (the IDS uEye .NET SDK): a machine with no uEye camera attached, so none is listed or opened.
using System;
using uEye.Defines;
using uEye.Types;

namespace uEye.Defines
{
    public enum Status
    {
        NoSuccess = -1,
        Success = 0,
        SUCCESS = Success,
    }

    [Flags]
    public enum RopEffectMode
    {
        UpDown = 8,
        LeftRight = 64,
    }

    public enum DisplayRenderMode { FitToWindow }
}

namespace uEye.Types
{
    public struct CameraInformation
    {
        public int DeviceID { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
    }
}

namespace uEye.Info
{
    public static class Camera
    {
        /// <summary> No camera is attached: the list is empty. </summary>
        public static Status GetCameraList(out CameraInformation[] cameras)
        {
            // This is always empty and returns Success, whatever is attached; the SDK lists the
            // cameras connected to the machine.
            cameras = new CameraInformation[0];
            return Status.Success;
        }
    }

    public static class System
    {
        /// <summary> The API version this stand-in stands for. </summary>
        public static Status GetApiVersion(out Version version)
        {
            // This is a fixed value; the SDK reports the version of the installed uEye API.
            version = new Version(4, 96);
            return Status.Success;
        }
    }
}

namespace uEye
{
    /// <summary>
    /// A uEye camera. No camera is attached, so Init fails and every call on the closed camera fails;
    /// no frame or device event is ever raised.
    /// </summary>
    public class Camera
    {
        /// <summary>
        /// Handlers are dropped on add, so none is kept or ever called; the SDK's camera raises
        /// EventFrame when a frame is captured.
        /// </summary>
        public event EventHandler EventFrame { add { } remove { } }
        public event EventHandler EventDeviceRemove { add { } remove { } }
        public event EventHandler EventDeviceReconnect { add { } remove { } }

        public bool IsOpened => false;

        /// <summary>
        /// Init ignores the id and always fails, so IsOpened stays false; the SDK opens the camera
        /// with that id and returns Success when one is there.
        /// </summary>
        public Status Init(int id) => Status.NoSuccess;
        public Status Exit() => Status.NoSuccess;

        public RopEffect RopEffect { get; } = new RopEffect();
        public Memory Memory { get; } = new Memory();
        public Acquisition Acquisition { get; } = new Acquisition();
        public Display Display { get; } = new Display();
        public Trigger Trigger { get; } = new Trigger();
        public Gain Gain { get; } = new Gain();
        public PersistentMemory PersistentMemory { get; } = new PersistentMemory();
        public Timing Timing { get; } = new Timing();
        public AutoFeatures AutoFeatures { get; } = new AutoFeatures();
        public Gamma Gamma { get; } = new Gamma();
        public BlackLevel BlackLevel { get; } = new BlackLevel();
        public Parameter Parameter { get; } = new Parameter();
    }

    /// <summary> A value of the closed camera: it can be neither read nor set. </summary>
    public class Setting<T>
    {
        /// <summary>
        /// Every setting ignores its argument and fails, giving default values such as 0 or false;
        /// on an opened camera the SDK reads and writes the device instead.
        /// </summary>
        public Status Set(T value) => Status.NoSuccess;

        public Status Get(out T value)
        {
            value = default(T);
            return Status.NoSuccess;
        }

        public Status GetRange(out T min, out T max, out T increment)
        {
            min = max = increment = default(T);
            return Status.NoSuccess;
        }
    }

    public class Switch
    {
        public bool Supported => false;

        public Status SetEnable(bool enable) => Status.NoSuccess;

        public Status GetEnable(out bool enabled)
        {
            enabled = false;
            return Status.NoSuccess;
        }
    }

    public class RopEffect
    {
        public Status Set(RopEffectMode mode, bool enable) => Status.NoSuccess;
    }

    public class Memory
    {
        public Status Allocate(out int memoryId, bool setAsActive)
        {
            memoryId = 0;
            return Status.NoSuccess;
        }

        public Status GetActive(out int memoryId)
        {
            memoryId = 0;
            return Status.NoSuccess;
        }

        public Status Inquire(int memoryId, out int width, out int height, out int bitsPerPixel)
        {
            width = height = bitsPerPixel = 0;
            return Status.NoSuccess;
        }

        public Status CopyToArray(int memoryId, out byte[] data)
        {
            data = null;
            return Status.NoSuccess;
        }
    }

    public class Acquisition
    {
        public Status Capture() => Status.NoSuccess;
        public Status Freeze(int timeoutMilliseconds) => Status.NoSuccess;
    }

    public class Display
    {
        public Status Render(int memoryId, IntPtr window, DisplayRenderMode mode) => Status.NoSuccess;
    }

    public class Trigger
    {
        public Status GetStatus(out int state)
        {
            state = 0;
            return Status.NoSuccess;
        }
    }

    public class Gain
    {
        public HardwareGain Hardware { get; } = new HardwareGain();

        public class HardwareGain
        {
            public Channels Scaled { get; } = new Channels();
            public Channels Factor { get; } = new Channels();
            public Switch Boost { get; } = new Switch();
        }

        public class Channels
        {
            public Setting<int> Master { get; } = new Setting<int>();
            public Setting<int> Red { get; } = new Setting<int>();
            public Setting<int> Green { get; } = new Setting<int>();
            public Setting<int> Blue { get; } = new Setting<int>();
        }
    }

    public class PersistentMemory
    {
        /// <summary> Reads from offset to the end of the camera's user memory. </summary>
        public Status Read(out byte[] data, uint offset)
        {
            data = null;
            return Status.NoSuccess;
        }
    }

    public class Timing
    {
        public Setting<double> Exposure { get; } = new Setting<double>();
        public Setting<int> PixelClock { get; } = new Setting<int>();
        public Setting<double> Framerate { get; } = new Setting<double>();
    }

    public class AutoFeatures
    {
        public SoftwareFeatures Software { get; } = new SoftwareFeatures();

        public class SoftwareFeatures
        {
            public Switch Gain { get; } = new Switch();
            public Switch Shutter { get; } = new Switch();
        }
    }

    public class Gamma
    {
        public Setting<double> Software { get; } = new Setting<double>();
    }

    public class BlackLevel
    {
        public Setting<int> Offset { get; } = new Setting<int>();
    }

    public class Parameter
    {
        public Status Load(string fileName) => Status.NoSuccess;
        public Status Save(string fileName) => Status.NoSuccess;
    }

    /// <summary> The I2C bus of a camera; with no camera open nothing answers. </summary>
    public class I2C
    {
        public I2C(Camera camera)
        {
        }

        public Status Read(int address, int register, out byte[] data, int count)
        {
            data = null;
            return Status.NoSuccess;
        }

        public Status Write(int address, int register, byte[] data) => Status.NoSuccess;
    }

    public static class Configuration
    {
        /// <summary> There is no uEye driver behind this stand-in to configure, so this fails. </summary>
        public static Status SetCpuIdleStatesDisableOnOpen(bool disable) => Status.NoSuccess;
    }
}
