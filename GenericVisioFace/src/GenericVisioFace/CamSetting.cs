/*
 * Wraps single camera properties, accessed through EDSDK calls, as lists of labelled choices. Each
 * subclass constructor fills AllSet with candidate values and labels, or reads them from the
 * device through AutoInitAllSet. It then calls Init, which keeps only the candidates the device
 * reports in its property description, records the property's data size and matches the device's
 * current reading to a choice. Assigning Current writes a choice's value to the device and keeps
 * it only when the write returns 0. getBindingList exposes the filtered choices, and each choice
 * shows its label through ToString.
 */
using System.Collections.Generic;
using System.Linq;
using App.Text;
namespace GenericVisioFace
{
    /// <summary>
    /// Pairs a raw property value with its display label. Name is a public field, so ImageQuality
    /// can rewrite labels in place after the entries are created.
    /// </summary>
    public class NamedValue<T>
    {
        public string Name;
        public T Value;

        /// <summary>
        /// Arguments come value first and name second, the order AddToAll and AutoInitAllSet both
        /// use.
        /// </summary>
        public NamedValue(T value, string name)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Returns only the label, so a list or output that formats a choice through ToString shows
        /// the label rather than the raw value.
        /// </summary>
        public override string ToString() => Name;
    }


    /// <summary>
    /// Base for one camera property, identified by the device handle and property ID given at
    /// construction. Subclasses must call Init after filling AllSet and before assigning Current,
    /// because Init sets Size, which the Current setter passes to EdsSetPropertyData; until then
    /// Size is 0.
    /// </summary>
    public class CamSetting
    {
        /// <summary>
        /// Holds the choice last matched by Init or last written successfully. It is null when Init
        /// finds no choice equal to the device's reading and nothing has been assigned since.
        /// </summary>
        public NamedValue<object> Current
        {
            get => currentValue;
            set
            {
                // Assigning the same instance again skips the device call. A nonzero result from
                // the write leaves currentValue unchanged, so Current keeps the last accepted
                // choice. A null assignment reaches value.Value and throws, unless currentValue is
                // also null. The setter does not check that value is in SubSet.
                if (!ReferenceEquals(currentValue, value)
                    && EDSDK.EdsSetPropertyData(cameraDev, propertyId, 0, Size, value.Value) == 0u)
                    currentValue = value;
            }
        }

        /// <summary>
        /// Only stores the handle and property ID; no device access happens until a subclass calls
        /// AutoInitAllSet or Init.
        /// </summary>
        public CamSetting(nint cameraDev, uint PropertyID)
        {
            this.cameraDev = cameraDev;
            propertyId = PropertyID;
        }
        /// <summary>
        /// Gets current configuration value; use only when nessesarry
        /// </summary>
        public object getCurrentValue()
        {
            // Reads the live value from the device as a uint on every call and does not update
            // currentValue, so the result can differ from Current if the camera's setting changed
            // by other means.
            EDSDK.EdsGetPropertyData(cameraDev, propertyId, 0, out uint cfg);
            // Writes the reading to the console through a cached format string, with cfg as its
            // argument.
            System.Console.WriteLine(StringTable.CachedString133(), cfg);
            // Returns the boxed uint itself, not a NamedValue, so callers get the raw value
            // without a label.
            return cfg;
        }
        /// <summary>
        /// Backing field for Current; set by Init from the device reading and by the Current setter
        /// after a successful write.
        /// </summary>
        protected NamedValue<object> currentValue;
        private uint propertyId;
        /// <summary>
        /// Data size reported by EdsGetPropertySize in Init; it is 0 until Init runs and is passed
        /// as the size of every write in the Current setter.
        /// </summary>
        protected int Size;
        protected EdsDataType dataType;
        /// <summary>
        /// Device handle passed to every EDSDK call this class makes.
        /// </summary>
        protected nint cameraDev;
        // possible choices
        protected List<NamedValue<object>> AllSet = new List<NamedValue<object>>();
        // choices permitted for the particular camera
        protected List<NamedValue<object>> SubSet = new List<NamedValue<object>>();
        /// <summary>
        /// Builds SubSet in the device descriptor's order, from the AllSet entries whose value
        /// equals one of its NumElements values. Descriptor values with no AllSet entry are
        /// skipped. Because it appends to SubSet, it must run once per instance. Example: with
        /// AllSet values 0, 1 and 2 and a descriptor listing 2 then 0, SubSet holds the entries for
        /// 2 and then 0.
        /// </summary>
        protected void Init()
        {
            EDSDK.EdsGetPropertyDesc(cameraDev, propertyId, out EDSDK.EdsPropertyDesc pDesc);
            for (int i = 0; i < pDesc.NumElements; i++)
            {
                // Equals compares the descriptor element with the boxed candidate, so a match
                // needs the same type as well as the same number; if values repeat, the first
                // AllSet entry wins.
                var v = AllSet.FirstOrDefault(z => pDesc.PropDesc[i].Equals(z.Value));
                if (v != null)
                    SubSet.Add(v);
            }
            // actual length 
            EDSDK.EdsGetPropertySize(cameraDev, propertyId, 0, out dataType, out Size);
            // current setting
            EDSDK.EdsGetPropertyData(cameraDev, propertyId, 0, out uint current);
            // Compares the uint reading with each candidate unboxed as int, so each SubSet value
            // examined must be a boxed int for the cast to succeed. FirstOrDefault stops at the
            // first match, so a reading of 6 picks the entry holding 6; with no match,
            // currentValue becomes null.
            currentValue = SubSet.FirstOrDefault(b => current == (int)b.Value);
        }
        // populate AllSet from device desc
        protected void AutoInitAllSet()
        {
            EDSDK.EdsGetPropertyDesc(cameraDev, propertyId, out EDSDK.EdsPropertyDesc Desc);
            for (int i = 0; i < Desc.NumElements; i++)
                AllSet.Add(new NamedValue<object>(Desc.PropDesc[i], Desc.PropDesc[i].ToString(StringTable.CachedString134())));
        }
        /// <summary>
        /// Returns the SubSet list itself, not a copy, so changes a caller makes to it change this
        /// instance's choices.
        /// </summary>
        public List<NamedValue<object>> getBindingList() => SubSet;
        /// <summary>
        /// Appends a choice and returns that same instance, so a constructor can keep a reference
        /// to the entry it will later assign to Current.
        /// </summary>
        protected NamedValue<object> AddToAll(object Value, string Name)
        {
            var o = new NamedValue<object>(Value, Name);
            AllSet.Add(o);
            return o;
        }
    }

    /// <summary>
    /// Hand-written candidates for property 0x0407. After Init, the entry holding 0 is assigned to
    /// Current, which writes it to the device.
    /// </summary>
    public class ExpCompensation : CamSetting
    {
        public ExpCompensation(nint cameraDev) : base(cameraDev, 0x0407u)
        {
            AddToAll(24, StringTable.CachedString174());
            AddToAll(21, StringTable.CachedString175());
            AddToAll(20, StringTable.CachedString176());
            AddToAll(19, StringTable.CachedString177());
            AddToAll(16, StringTable.CachedString178());
            AddToAll(13, StringTable.CachedString179());
            AddToAll(12, StringTable.CachedString180());
            AddToAll(11, StringTable.CachedString181());
            AddToAll(8, StringTable.CachedString182());
            AddToAll(5, StringTable.CachedString183());
            AddToAll(4, StringTable.CachedString184());
            AddToAll(3, StringTable.CachedString185());
            var node = AddToAll(0, StringTable.CachedString186());
            AddToAll(253, StringTable.CachedString187());
            AddToAll(252, StringTable.CachedString188());
            AddToAll(251, StringTable.CachedString189());
            AddToAll(248, StringTable.CachedString190());
            AddToAll(245, StringTable.CachedString191());
            AddToAll(244, StringTable.CachedString192());
            AddToAll(243, StringTable.CachedString193());
            AddToAll(240, StringTable.CachedString194());
            AddToAll(237, StringTable.CachedString195());
            AddToAll(236, StringTable.CachedString196());
            AddToAll(235, StringTable.CachedString197());
            AddToAll(232, StringTable.CachedString198());
            AddToAll(uint.MaxValue, StringTable.CachedString199());
            // Init must follow every AddToAll call so its filter sees the full candidate list and
            // Size is set before the write below.
            Init();
            // Writes the default to the camera even if the descriptor left it out of SubSet, since
            // the setter does not consult SubSet; if the write fails, Current keeps whatever Init
            // matched.
            Current = node;
        }
    }


    /// <summary>
    /// Reads its candidates from the device, then relabels each one by examining three 4-bit fields
    /// of its value.
    /// </summary>
    public class ImageQuality : CamSetting
    {
        public ImageQuality(nint cameraDev) : base(cameraDev, 0x0100u)
        {
            AutoInitAllSet();
            foreach (var s in AllSet)
            {
                // The unboxing cast needs the descriptor element to be a boxed int.
                var i = (int)s.Value;
                string newName = string.Empty;
                // Bits 24 to 27. A code with no case adds nothing, so the label of an unknown code
                // keeps only its separators.
                switch ((i >> 24) & 0xF) //  File Type
                {
                    case 0:
                        newName += StringTable.CachedString200();
                        break;
                    case 1:
                        newName += StringTable.CachedString201();
                        break;
                    case 2:
                        newName += StringTable.CachedString202();
                        break;
                    case 5:
                        newName += StringTable.CachedString203();
                        break;
                    case 6:
                        newName += StringTable.CachedString204();
                        break;
                }
                // The separator string is added between fields even when the switch before it
                // added nothing.
                newName += StringTable.CachedString206();
                // Bits 20 to 23.
                switch ((i >> 20) & 0xF) //  Image Size
                {
                    case 0:
                        newName += StringTable.CachedString207();
                        break;
                    case 1:
                        newName += StringTable.CachedString208();
                        break;
                    case 2:
                        newName += StringTable.CachedString209();
                        break;
                    case 4:
                        newName += StringTable.CachedString210();
                        break;
                    case 6:
                        newName += StringTable.CachedString211();
                        break;
                }
                newName += StringTable.CachedString206();
                // Bits 16 to 19. Example: for 0x05200000, the first switch takes case 5, the
                // second takes case 2, and the third finds 0, which has no case, so the label ends
                // with the second separator.
                switch ((i >> 16) & 0xF)
                {
                    case 2:
                        newName += StringTable.CachedString212();
                        break;
                    case 3:
                        newName += StringTable.CachedString213();
                        break;
                    case 4:
                        newName += StringTable.CachedString214();
                        break;
                    case 5:
                        newName += StringTable.CachedString215();
                        break;
                }
                // Replaces the label AutoInitAllSet gave. Init runs only after this loop, so
                // SubSet holds these relabelled instances.
                s.Name = newName;
            }
            Init();
            // Assigns the preferred entry only when the device's descriptor permitted it;
            // otherwise Current keeps whatever Init matched.
            var node = SubSet.Where(o => 0x130f0f == (int)o.Value).FirstOrDefault();
            if (node != null)
                Current = node;
        }
    }


    /// <summary>
    /// Same candidate values and labels as WhiteBalance, applied to property 0x0502 instead of
    /// 0x0106. The entry holding 6 is written as the default after Init.
    /// </summary>
    public class WhiteBalanceEvf : CamSetting
    {
        public WhiteBalanceEvf(nint cameraDev) : base(cameraDev, 0x0502u)
        {
            AddToAll(0, StringTable.CachedString216());
            AddToAll(1, StringTable.CachedString217());
            AddToAll(2, StringTable.CachedString218());
            AddToAll(3, StringTable.CachedString219());
            AddToAll(4, StringTable.CachedString220());
            AddToAll(5, StringTable.CachedString221());
            var node = AddToAll(6, StringTable.CachedString222());
            AddToAll(8, StringTable.CachedString223());
            AddToAll(9, StringTable.CachedString224());
            AddToAll(10, StringTable.CachedString225());
            AddToAll(11, StringTable.CachedString226());
            AddToAll(12, StringTable.CachedString227());
            AddToAll(15, StringTable.CachedString228());
            AddToAll(16, StringTable.CachedString229());
            AddToAll(18, StringTable.CachedString230());
            AddToAll(19, StringTable.CachedString231());
            AddToAll(20, StringTable.CachedString232());
            AddToAll(21, StringTable.CachedString233());
            Init();
            Current = node;
        }
    }


    /// <summary>
    /// The candidate list matches WhiteBalanceEvf's. After Init, the entry holding 6 is written to
    /// the device; if that write fails, Current keeps the choice Init matched.
    /// </summary>
    public class WhiteBalance : CamSetting
    {
        public WhiteBalance(nint cameraDev) : base(cameraDev, 0x0106u)
        {
            AddToAll(0, StringTable.CachedString216());
            AddToAll(1, StringTable.CachedString217());
            AddToAll(2, StringTable.CachedString218());
            AddToAll(3, StringTable.CachedString219());
            AddToAll(4, StringTable.CachedString220());
            AddToAll(5, StringTable.CachedString221());
            var node = AddToAll(6, StringTable.CachedString222());
            AddToAll(8, StringTable.CachedString223());
            AddToAll(9, StringTable.CachedString224());
            AddToAll(10, StringTable.CachedString225());
            AddToAll(11, StringTable.CachedString226());
            AddToAll(12, StringTable.CachedString227());
            AddToAll(15, StringTable.CachedString228());
            AddToAll(16, StringTable.CachedString229());
            AddToAll(18, StringTable.CachedString230());
            AddToAll(19, StringTable.CachedString231());
            AddToAll(20, StringTable.CachedString232());
            AddToAll(21, StringTable.CachedString233());
            Init();
            Current = node;
        }
    }


    /// <summary>
    /// The first candidate, value 0, is the default written after Init.
    /// </summary>
    public class AFmode : CamSetting
    {
        public AFmode(nint cameraDev) : base(cameraDev, 0x0404u)
        {
            var node = AddToAll(0, StringTable.CachedString234());
            AddToAll(1, StringTable.CachedString235());
            AddToAll(2, StringTable.CachedString236());
            AddToAll(3, StringTable.CachedString237());
            AddToAll(uint.MaxValue, StringTable.CachedString199());
            Init();
            Current = node;
        }
    }


    /// <summary>
    /// The entry holding 4 is the default written after Init.
    /// </summary>
    public class MeteringMode : CamSetting
    {
        public MeteringMode(nint cameraDev) : base(cameraDev, 0x0403u)
        {
            AddToAll(1, StringTable.CachedString238());
            AddToAll(3, StringTable.CachedString239());
            var node = AddToAll(4, StringTable.CachedString240());
            AddToAll(5, StringTable.CachedString241());
            AddToAll(uint.MaxValue, StringTable.CachedString199());
            Init();
            Current = node;
        }
    }


    /// <summary>
    /// The entry holding 88 is the default written after Init; a failed write leaves the choice
    /// Init matched.
    /// </summary>
    public class IsoSpeed : CamSetting
    {
        public IsoSpeed(nint cameraDev) : base(cameraDev, 0x0402u)
        {
            AddToAll(40, StringTable.CachedString242());
            AddToAll(48, StringTable.CachedString243());
            AddToAll(56, StringTable.CachedString244());
            AddToAll(64, StringTable.CachedString245());
            AddToAll(72, StringTable.CachedString246());
            AddToAll(75, StringTable.CachedString247());
            AddToAll(77, StringTable.CachedString248());
            AddToAll(80, StringTable.CachedString249());
            AddToAll(83, StringTable.CachedString250());
            AddToAll(85, StringTable.CachedString251());
            var node = AddToAll(88, StringTable.CachedString252());
            AddToAll(91, StringTable.CachedString253());
            AddToAll(93, StringTable.CachedString254());
            AddToAll(96, StringTable.CachedString255());
            AddToAll(99, StringTable.CachedString256());
            AddToAll(101, StringTable.CachedString257());
            AddToAll(104, StringTable.CachedString258());
            AddToAll(112, StringTable.CachedString259());
            AddToAll(120, StringTable.CachedString260());
            AddToAll(128, StringTable.CachedString261());
            AddToAll(136, StringTable.CachedString262());
            AddToAll(144, StringTable.CachedString263());
            AddToAll(152, StringTable.CachedString264());
            AddToAll(uint.MaxValue, StringTable.CachedString199());
            Init();
            Current = node;
        }
    }


    /// <summary>
    /// The entry holding 104 is the default written after Init; like the other lists, only
    /// candidates named in the device descriptor reach SubSet.
    /// </summary>
    public class ShutterSpeed : CamSetting
    {
        public ShutterSpeed(nint cameraDev) : base(cameraDev, 0x0406u)
        {
            AddToAll(12, StringTable.CachedString265());
            AddToAll(16, StringTable.CachedString266());
            AddToAll(19, StringTable.CachedString267());
            AddToAll(20, StringTable.CachedString268());
            AddToAll(21, StringTable.CachedString269());
            AddToAll(24, StringTable.CachedString270());
            AddToAll(27, StringTable.CachedString271());
            AddToAll(28, StringTable.CachedString272());
            AddToAll(29, StringTable.CachedString273());
            AddToAll(32, StringTable.CachedString274());
            AddToAll(35, StringTable.CachedString275());
            AddToAll(36, StringTable.CachedString276());
            AddToAll(37, StringTable.CachedString277());
            AddToAll(40, StringTable.CachedString278());
            AddToAll(43, StringTable.CachedString279());
            AddToAll(44, StringTable.CachedString280());
            AddToAll(45, StringTable.CachedString281());
            AddToAll(48, StringTable.CachedString282());
            AddToAll(51, StringTable.CachedString283());
            AddToAll(52, StringTable.CachedString284());
            AddToAll(53, StringTable.CachedString285());
            AddToAll(56, StringTable.CachedString286());
            AddToAll(59, StringTable.CachedString287());
            AddToAll(60, StringTable.CachedString288());
            AddToAll(61, StringTable.CachedString289());
            AddToAll(64, StringTable.CachedString290());
            AddToAll(67, StringTable.CachedString291());
            AddToAll(68, StringTable.CachedString292());
            AddToAll(69, StringTable.CachedString293());
            AddToAll(72, StringTable.CachedString294());
            AddToAll(75, StringTable.CachedString295());
            AddToAll(76, StringTable.CachedString296());
            AddToAll(77, StringTable.CachedString297());
            AddToAll(80, StringTable.CachedString298());
            AddToAll(83, StringTable.CachedString299());
            AddToAll(84, StringTable.CachedString300());
            AddToAll(85, StringTable.CachedString301());
            AddToAll(88, StringTable.CachedString302());
            AddToAll(91, StringTable.CachedString303());
            AddToAll(92, StringTable.CachedString304());
            AddToAll(93, StringTable.CachedString305());
            AddToAll(96, StringTable.CachedString306());
            AddToAll(99, StringTable.CachedString307());
            AddToAll(100, StringTable.CachedString308());
            AddToAll(101, StringTable.CachedString309());
            var node = AddToAll(104, StringTable.CachedString310());
            AddToAll(107, StringTable.CachedString311());
            AddToAll(108, StringTable.CachedString312());
            AddToAll(109, StringTable.CachedString313());
            AddToAll(112, StringTable.CachedString314());
            AddToAll(115, StringTable.CachedString315());
            AddToAll(116, StringTable.CachedString316());
            AddToAll(117, StringTable.CachedString317());
            AddToAll(120, StringTable.CachedString318());
            AddToAll(123, StringTable.CachedString319());
            AddToAll(124, StringTable.CachedString320());
            AddToAll(125, StringTable.CachedString321());
            AddToAll(128, StringTable.CachedString322());
            AddToAll(131, StringTable.CachedString323());
            AddToAll(132, StringTable.CachedString324());
            AddToAll(133, StringTable.CachedString325());
            AddToAll(136, StringTable.CachedString326());
            AddToAll(139, StringTable.CachedString327());
            AddToAll(140, StringTable.CachedString328());
            AddToAll(141, StringTable.CachedString329());
            AddToAll(144, StringTable.CachedString330());
            AddToAll(147, StringTable.CachedString331());
            AddToAll(148, StringTable.CachedString332());
            AddToAll(149, StringTable.CachedString333());
            AddToAll(152, StringTable.CachedString334());
            AddToAll(155, StringTable.CachedString335());
            AddToAll(156, StringTable.CachedString336());
            AddToAll(157, StringTable.CachedString337());
            AddToAll(160, StringTable.CachedString338());
            AddToAll(uint.MaxValue, StringTable.CachedString199());
            Init();
            Current = node;
        }
    }


    /// <summary>
    /// Unlike the other subclasses, it assigns no default, so Current stays at whatever Init
    /// matched against the device's reading, or null when nothing matched.
    /// </summary>
    public class Aperture : CamSetting
    {
        public Aperture(nint cameraDev) : base(cameraDev, 0x0405u)
        {
            AddToAll(8, StringTable.CachedString339());
            AddToAll(11, StringTable.CachedString340());
            AddToAll(12, StringTable.CachedString341());
            AddToAll(13, StringTable.CachedString342());
            AddToAll(16, StringTable.CachedString343());
            AddToAll(19, StringTable.CachedString344());
            AddToAll(20, StringTable.CachedString345());
            AddToAll(21, StringTable.CachedString346());
            AddToAll(24, StringTable.CachedString347());
            AddToAll(27, StringTable.CachedString348());
            AddToAll(28, StringTable.CachedString349());
            AddToAll(29, StringTable.CachedString350());
            AddToAll(32, StringTable.CachedString351());
            AddToAll(35, StringTable.CachedString352());
            AddToAll(36, StringTable.CachedString353());
            AddToAll(37, StringTable.CachedString354());
            AddToAll(40, StringTable.CachedString355());
            AddToAll(43, StringTable.CachedString356());
            AddToAll(44, StringTable.CachedString356());
            AddToAll(45, StringTable.CachedString357());
            AddToAll(48, StringTable.CachedString358());
            AddToAll(51, StringTable.CachedString359());
            AddToAll(52, StringTable.CachedString360());
            AddToAll(53, StringTable.CachedString361());
            AddToAll(56, StringTable.CachedString362());
            AddToAll(59, StringTable.CachedString363());
            AddToAll(60, StringTable.CachedString364());
            AddToAll(61, StringTable.CachedString365());
            AddToAll(64, StringTable.CachedString366());
            AddToAll(67, StringTable.CachedString367());
            AddToAll(68, StringTable.CachedString368());
            AddToAll(69, StringTable.CachedString369());
            AddToAll(72, StringTable.CachedString370());
            AddToAll(75, StringTable.CachedString371());
            AddToAll(76, StringTable.CachedString372());
            AddToAll(77, StringTable.CachedString373());
            AddToAll(80, StringTable.CachedString374());
            AddToAll(83, StringTable.CachedString375());
            AddToAll(84, StringTable.CachedString376());
            AddToAll(85, StringTable.CachedString377());
            AddToAll(88, StringTable.CachedString378());
            AddToAll(91, StringTable.CachedString379());
            AddToAll(92, StringTable.CachedString380());
            AddToAll(93, StringTable.CachedString381());
            AddToAll(96, StringTable.CachedString382());
            AddToAll(99, StringTable.CachedString383());
            AddToAll(100, StringTable.CachedString384());
            AddToAll(101, StringTable.CachedString385());
            AddToAll(104, StringTable.CachedString386());
            AddToAll(107, StringTable.CachedString387());
            AddToAll(108, StringTable.CachedString388());
            AddToAll(109, StringTable.CachedString389());
            AddToAll(112, StringTable.CachedString390());
            AddToAll(uint.MaxValue, StringTable.CachedString199());
            // Init still runs last so Size is set before any later assignment to Current from
            // outside.
            Init();
        }
    }

}
