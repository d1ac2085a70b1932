/*
 * Keeps the list of known MPAs and a map from each MPA's identity to its COM port, and keeps both
 * current as devices come and go. Discovery goes through a platform-specific source chosen in the
 * constructor: FTDI enumeration on Windows, serial port names on Linux. Start registers WMI
 * watchers for the creation and deletion of USB controller devices, and MPAInsertEventArrived
 * handles their events. Critical errors raised through the broadcast either reopen the MPA on the
 * reported port or remove it.
 */
using JALDATIX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;

namespace JALDATIX
{
    public class MpaManagementNotification
    {
        /// <summary>
        /// Shared by all instances; when set, every new identity-to-port mapping is written to the
        /// console.
        /// </summary>
        internal static bool LogMappings;

        const string __InstanceCreationEvent = "__InstanceCreationEvent";
        const string __InstanceDeletionEvent = "__InstanceDeletionEvent";

        Hardware.IMeasurementSource _mpaDetector;
        Broadcast _broadCast;
        Factory _factory;
        IntPtr recieverHandle = IntPtr.Zero;

        static Guid _DevIFaceGUID = new Guid("4D36E978-E325-11CE-BFC1-08002BE10318");

        /// <summary>
        /// Maps MPA identities to COM port names, with a later entry for the same identity
        /// replacing the earlier one. Entries outlive the removal of an MPA, so OpenMPA can hand a
        /// returning device its old identity.
        /// </summary>
        Dictionary<string, string> SerialExtIdToComPort;

        ManagementEventWatcher MPAInsertEventWatcher;
        ManagementEventWatcher MPARemoveEventWatcher;

        public List<MPA> MPAs { get; private set; }

        bool _autoRestart;
        public bool AutoRestart { get => _autoRestart; set => _autoRestart = value; }

        


        public Broadcast GetBroadcast => _broadCast;

        public MpaManagementNotification(Broadcast broadCast = null)
        {
            MPAs = new List<MPA>();
            SerialExtIdToComPort = new Dictionary<string, string>();

            // Without a broadcast passed in, the instance creates its own, so events are always
            // raised on a non-null broadcast.
            _broadCast = broadCast != null ? broadCast : new Broadcast();
            
            _factory = new Factory(_broadCast);

            // create mpa detector
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                _mpaDetector = new Hardware.FtdiDiscoverer(_factory);
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                _mpaDetector = new Hardware.SerialPortDiscoverer(_factory);
            else
                throw new PlatformNotSupportedException("Plattform ist nicht unterstuetzt.");

            // Critical errors from any polled MPA reach Broadcast_OnAllCriticalError through this
            // subscription.
            _broadCast.OnAllCriticalError += Broadcast_OnAllCriticalError;
        }

        public bool AddMPAEventWatcher(EventArrivedEventHandler mPAInsertHandler, EventArrivedEventHandler mPARemoveHandler, TimeSpan withinInterval)
        {
            try
            {
                // Specify the object type to watch for.
                ManagementScope tmpScope = new ManagementScope(@"\\.\root\cimv2");
                tmpScope.Options.EnablePrivileges = true;

                // insertion event attach
                if (mPAInsertHandler != null)
                {
                    // The creation query polls WMI at withinInterval, while the deletion query
                    // below always uses one second.
                    WqlEventQuery query = new WqlEventQuery(__InstanceCreationEvent, withinInterval, @"TargetInstance isa 'Win32_USBControllerDevice'");

                    MPAInsertEventWatcher = new ManagementEventWatcher(tmpScope, query);
                    MPAInsertEventWatcher.EventArrived += mPAInsertHandler;
                    MPAInsertEventWatcher.Start();
                }

                // removal event attach
                if (mPARemoveHandler != null)
                {
                    WqlEventQuery query = new WqlEventQuery(__InstanceDeletionEvent, new TimeSpan(0, 0, 1), @"TargetInstance isa 'Win32_USBControllerDevice'");

                    MPARemoveEventWatcher = new ManagementEventWatcher(tmpScope, query);
                    MPARemoveEventWatcher.EventArrived += mPARemoveHandler;
                    MPARemoveEventWatcher.Start();
                }
                // Either handler may be null, in which case that watcher is not created.
                return true;

            }
            catch (Exception)
            {
                // A failure in either step stops any watcher already started, so the instance is
                // left with none.
                RemoveMPAEventWatcher();
                return false;
            }
        }

        /// <summary>
        /// Unregisters the watcher object.
        /// </summary>
        public void RemoveMPAEventWatcher()
        {
            if(MPAInsertEventWatcher != null)
            {
                MPAInsertEventWatcher.Stop();
                MPAInsertEventWatcher = null;
            }
            if(MPARemoveEventWatcher != null)
            {
                MPARemoveEventWatcher.Stop();
                MPARemoveEventWatcher = null;
            }
        }

        public bool Start()
        {
            // The same handler serves both watchers and tells creation from deletion by the
            // event's class name.
            return AddMPAEventWatcher(MPAInsertEventArrived, MPAInsertEventArrived, new TimeSpan(0, 0, 1));
        }

        public void Stop()
        {
            RemoveMPAEventWatcher();

            // Closes only started MPAs and leaves them in the list.
            foreach (var mpa in MPAs)
            {
                if (mpa.IsStarted)
                {
                    mpa.Close();
                }
            }
        }

        public bool DisconnectMPA(MPA mPA)
        {
            try
            {
                // Any exception is rethrown as a plain Exception carrying only the message.
                return RemoveConnectedMPA(mPA);
            }
            catch (Exception ex)
            {
                // Ports Exception Handling 
                throw new Exception(ex.Message);
            }
        }


        public bool OpenMPA(string comPort)
        {
            try
            {
                // attach mpa
                var mpa = (from m in MPAs where m.COMPort == comPort select m).FirstOrDefault();
                // A known MPA on this port is reopened and its probes are detected again; it is
                // kept only if at least one probe answers, and otherwise it is closed and removed.
                if (mpa != null)
                {
                    mpa.Open(false);
                    mpa.DetectProbes();

                    if (mpa.ProbeList.Any())
                    {
                        mpa.StartMPACTPolling(30, false);
                        return true;
                    }

                    RemoveConnectedMPA(mpa);
                    return false;
                }

                // create a new MPA object
                if(_factory == null)
                {
                    _factory = new Factory(_broadCast);
                }
                MPA newmpa = _factory.CreateAndInitMPA(comPort);
                if (newmpa != null)
                {
                    
                    // set a track id to the removed instance again
                    if (this.SerialExtIdToComPort.ContainsValue(comPort))
                    {
                        string serialExtId = SerialExtIdToComPort.Values.FirstOrDefault(x => x == comPort);
                        newmpa.SetIdentity(serialExtId);
                        // The key whose value is this port is the identity stored for it, so the
                        // new MPA takes over the identity it had before.
                        serialExtId = SerialExtIdToComPort.FirstOrDefault(x => x.Value == comPort).Key;
                        newmpa.SetIdentity(serialExtId);

                    }
                    else
                    {
                        // A port not seen before records the new MPA's own identity.
                        AddSerialExtIdCOMPort(newmpa.GetIdentity(), comPort);
                    }

                    MPAs.Add(newmpa);
                }
            }
            catch (Exception ex)
            {
                // Ports Exception Handling 
                throw new Exception(ex.Message);
            }
            return false;

        }

        /// <summary>
        /// Detects MPAs.
        /// </summary> 
        public List<MPA> GetMPAList(bool open = true, bool detect = true)
        {
            // The list is replaced rather than cleared, so a caller holding the previous list
            // keeps its old contents. Each MPA found is added through AddConnectedMPA, which also
            // records its port.
            MPAs = new List<MPA>();
            foreach (var mpa in _mpaDetector.GetMeasurements(open, detect))
            {
                AddConnectedMPA(mpa);
            }
            return MPAs;
        }

        /// <summary>
        /// Splits on the text before the COM number and on the closing quote and parenthesis, and
        /// requires exactly three pieces. For 'x LocationInformation = "COM7")' the pieces are "x
        /// ", "7" and "", which gives "7" without the "COM" prefix; any other shape gives null.
        /// </summary>
        internal static string ExtractComPort(string configManagerErrorCode)
        {
            string com = null;
            string[] chars = new string[] { "LocationInformation = \"COM", "\")" };
            string[] info = configManagerErrorCode.Split(chars, StringSplitOptions.None);

            if (info != null && info.Length == 3)
            {
                com = info[1];
            }

            return com;
        }

        /// <summary>
        /// Takes the fourth piece after splitting on '+' and '#', cut to at most eight characters,
        /// so "a+b+c+ABCDEFGHIJ#k" gives "ABCDEFGH". Null or empty input, or fewer than four
        /// pieces, gives null.
        /// </summary>
        internal static string ExtractDeviceId(string configManagerErrorCode)
        {
            if (string.IsNullOrEmpty(configManagerErrorCode))
                return null;

            char[] chars = new char[] { '+', '#' };
            string extId = null;
            string[] info = configManagerErrorCode.Split(chars);

            if(info != null && info.Length >= 4)
            {
                extId = info[3];
                if (extId.Length >= 8)
                    extId = extId.Substring(0, 8);
            }

            return extId;
        }

        private void MPAInsertEventArrived(object sender, EventArrivedEventArgs e)
        {
            string eventType = e.NewEvent.ClassPath.ClassName;
            ManagementBaseObject target = e.NewEvent["TargetInstance"] as ManagementBaseObject;

            if (target != null && target.ClassPath.ClassName == "Win32_USBControllerDevice")
            {
                // Backslashes are removed and the piece between the first and second '=' is kept;
                // the Dependent piece is passed as the key in the notification.
                string path = (target["Dependent"] as string).Replace("\\", string.Empty).Split('=')[1];
                string cfgManErrCode = (target["Antecedent"] as string).Replace("\\", string.Empty).Split('=')[1];
                // After splitting at double quotes with empty pieces dropped, the first piece must
                // read exactly "ConfigManagerErrorCode = 0", and the third piece is taken as the
                // MPA identity.
                string[] info = cfgManErrCode.Split(new string[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);

                if (info[0] == "ConfigManagerErrorCode = 0")
                {
                    string extId = info[2];

                    if (eventType == __InstanceCreationEvent)
                    {
                        // On arrival, discovery runs again without opening or detecting, and only
                        // the MPA whose identity matches is added and announced.
                        MPA mpa = _mpaDetector.GetMeasurements(false, false).FirstOrDefault((m) => m.GetIdentity() == extId);
                        if (mpa != null)
                        {
                            AddConnectedMPA(mpa);
                            _broadCast?.OnDeviceArrived(new DeviceNotificationEventArgs(true, _DevIFaceGUID, path, mpa));
                        }
                    }
                    else if (eventType == __InstanceDeletionEvent)
                    {
                        // On removal, only an MPA already in the list is removed and announced.
                        MPA removedMPA = MPAs.FirstOrDefault((m) => m.GetIdentity() == extId);

                        if (removedMPA != null)
                        {
                            RemoveConnectedMPA(removedMPA);
                            _broadCast?.OnDeviceRemoved(new DeviceNotificationEventArgs(false, _DevIFaceGUID, path, removedMPA));
                        }
                    }
                }
            }
        }

        void AddSerialExtIdCOMPort(string extId, string comPort)
        {
            // Removing an existing key first avoids the duplicate-key exception that
            // Dictionary.Add would throw.
            if (SerialExtIdToComPort.ContainsKey(extId))
            {
                SerialExtIdToComPort.Remove(extId);
            }
            SerialExtIdToComPort.Add(extId, comPort);

            if (LogMappings)
            {
                Console.WriteLine(string.Format("SerialExtIdToComPort item added   ExtSerial: {0} ComPort: {1}", extId, comPort));
            }
        }

        bool AddConnectedMPA(MPA mpa)
        {
            // Removing and then adding keeps one entry per MPA and moves it to the end of the
            // list.
            if (MPAs.Contains(mpa))
            {
                MPAs.Remove(mpa);
            }
            MPAs.Add(mpa);

            // The mapping is recorded only when both identity and port are known.
            if (!string.IsNullOrEmpty(mpa.GetIdentity()) && !string.IsNullOrEmpty(mpa.COMPort))
            {
                AddSerialExtIdCOMPort(mpa.GetIdentity(), mpa.COMPort);
            }
            return true;
        }

        bool RemoveConnectedMPA(MPA mpa)
        {
            // True only when the MPA was in the list; null or unknown MPAs are left alone and give
            // false.
            bool ret = false;

            if (mpa != null)
            {
                if (MPAs.Contains(mpa))
                {
                    try
                    {
                        // A failing close does not stop the MPA from being taken out of the list.
                        mpa.Close();                    // ignore exception
                    }
                    catch { }

                    if (MPAs != null && MPAs.Contains(mpa))
                    {
                        MPAs.Remove(mpa);
                    }
                    ret = true;
                }
            }
            return ret;
        }

        void Broadcast_OnAllCriticalError(object sender, CriticalDeviceMessageEventArgs e)
        {
            // The exception message is read as the COM port of the failing MPA.
            string comPort = e.Ex.Message;

            if(!string.IsNullOrEmpty(comPort))
            {
                MPA mpa = MPAs.FirstOrDefault((m) => m.COMPort == comPort);
                if (mpa != null)
                {
                    // Reopening is tried only when AutoRestart is set and the device is still
                    // available. If it is not tried, or OpenMPA returns false, the MPA is removed
                    // and a removal notification is sent with its serial number as the key.
                    if ((!AutoRestart || !e.IsDeviceAvailable) || !OpenMPA(comPort))
                    {
                        RemoveConnectedMPA(mpa);
                        _broadCast?.OnDeviceRemoved(new DeviceNotificationEventArgs(e.IsDeviceAvailable, _DevIFaceGUID, mpa.GetSerialNumber(), mpa));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Event data for arrival and removal notifications: a connection flag, a device class id, a
    /// key string (the WMI dependent path or the serial number, depending on the caller) and the
    /// MPA.
    /// </summary>
    public class DeviceNotificationEventArgs : EventArgs
    {
        bool _isConnected;
        public bool IsConnected { get => _isConnected; private set => _isConnected = value; }

        MPA _mpa;
        public MPA MPA { get => _mpa; private set => _mpa = value; }

        Guid _ifaceGuid;
        internal Guid GetDeviceClassId() => _ifaceGuid;
        void SetDeviceClassId(Guid value) => _ifaceGuid = value;

        string _serialExtId;
        internal string GetDeviceKey() => _serialExtId;
        void SetDeviceKey(string value) => _serialExtId = value;

        internal DeviceNotificationEventArgs(bool IsConnected, Guid ifaceGuid, string serialExtId, MPA MPA)
        {
            this.IsConnected = IsConnected;
            SetDeviceClassId(ifaceGuid);
            SetDeviceKey(serialExtId);
            this.MPA = MPA;
        }
    }
}
