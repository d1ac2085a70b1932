// Stand-in for Mediapipe.Net (native face mesh): the protobuf types 023's StatusHandlerReflection names.
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

namespace Mediapipe.Net.Framework.Protobuf
{
    // mediapipe/framework/mediapipe_options.proto: message MediaPipeOptions { extensions 20000 to max; }
    public static class MediapipeOptionsReflection
    {
        public static FileDescriptor Descriptor { get; } = FileDescriptor.FromGeneratedCode(new FileDescriptorProto
        {
            Name = "mediapipe/framework/mediapipe_options.proto",
            Package = "mediapipe",
            MessageType = { new DescriptorProto { Name = "MediaPipeOptions", ExtensionRange = { new DescriptorProto.Types.ExtensionRange { Start = 20000, End = 536870912 } } } }
        }.ToByteArray(), new FileDescriptor[0], new GeneratedClrTypeInfo(null, null, new[]
        {
            new GeneratedClrTypeInfo(typeof(MediaPipeOptions), MediaPipeOptions.Parser, new string[0], null, null, null, null)
        }));
    }

    // Its extensions are kept as unknown fields.
    public sealed class MediaPipeOptions : IMessage<MediaPipeOptions>
    {
        private UnknownFieldSet unknown;

        public static MessageParser<MediaPipeOptions> Parser { get; } = new MessageParser<MediaPipeOptions>(() => new MediaPipeOptions());
        public MessageDescriptor Descriptor => MediapipeOptionsReflection.Descriptor.MessageTypes[0];

        public void MergeFrom(CodedInputStream input)
        {
            while (input.ReadTag() != 0) unknown = UnknownFieldSet.MergeFieldFrom(unknown, input);
        }

        public void MergeFrom(MediaPipeOptions other) => unknown = UnknownFieldSet.MergeFrom(unknown, other.unknown);
        public void WriteTo(CodedOutputStream output) => unknown?.WriteTo(output);
        public int CalculateSize() => unknown?.CalculateSize() ?? 0;
        public bool Equals(MediaPipeOptions other) => other != null && Equals(unknown, other.unknown);
        public MediaPipeOptions Clone() => new MediaPipeOptions { unknown = UnknownFieldSet.Clone(unknown) };
    }

    // 023's descriptor binds its fields to these properties by name as it loads (Has/Clear for the proto2 optional).
    public sealed class StatusHandlerConfig : IMessage<StatusHandlerConfig>
    {
        private static readonly FieldCodec<string> InputSidePacketCodec = FieldCodec.ForString(18);
        private static readonly FieldCodec<string> ExternalInputCodec = FieldCodec.ForString(8018);

        public static MessageParser<StatusHandlerConfig> Parser { get; } = new MessageParser<StatusHandlerConfig>(() => new StatusHandlerConfig());
        public MessageDescriptor Descriptor => StatusHandlerReflection.Descriptor.MessageTypes[0];

        private string statusHandler;

        public string StatusHandler { get => statusHandler ?? ""; set => statusHandler = value; }
        public bool HasStatusHandler => statusHandler != null;
        public void ClearStatusHandler() => statusHandler = null;
        public RepeatedField<string> InputSidePacket { get; } = new RepeatedField<string>();
        public RepeatedField<string> ExternalInput { get; } = new RepeatedField<string>();
        public MediaPipeOptions Options { get; set; }

        public void MergeFrom(CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 10: StatusHandler = input.ReadString(); break;
                    case 18: InputSidePacket.AddEntriesFrom(input, InputSidePacketCodec); break;
                    case 8018: ExternalInput.AddEntriesFrom(input, ExternalInputCodec); break;
                    case 26: input.ReadMessage(Options ??= new MediaPipeOptions()); break;
                    default: input.SkipLastField(); break;
                }
            }
        }

        public void MergeFrom(StatusHandlerConfig other)
        {
            if (other.HasStatusHandler) StatusHandler = other.StatusHandler;
            InputSidePacket.Add(other.InputSidePacket);
            ExternalInput.Add(other.ExternalInput);
            if (other.Options != null) (Options ??= new MediaPipeOptions()).MergeFrom(other.Options);
        }

        public void WriteTo(CodedOutputStream output)
        {
            if (HasStatusHandler) { output.WriteRawTag(10); output.WriteString(StatusHandler); }
            InputSidePacket.WriteTo(output, InputSidePacketCodec);
            if (Options != null) { output.WriteRawTag(26); output.WriteMessage(Options); }
            ExternalInput.WriteTo(output, ExternalInputCodec);
        }

        public int CalculateSize() =>
            (HasStatusHandler ? 1 + CodedOutputStream.ComputeStringSize(StatusHandler) : 0)
            + InputSidePacket.CalculateSize(InputSidePacketCodec) + ExternalInput.CalculateSize(ExternalInputCodec)
            + (Options != null ? 1 + CodedOutputStream.ComputeMessageSize(Options) : 0);

        public bool Equals(StatusHandlerConfig other) => other != null && statusHandler == other.statusHandler
            && InputSidePacket.Equals(other.InputSidePacket) && ExternalInput.Equals(other.ExternalInput) && (Options == null ? other.Options == null : Options.Equals(other.Options));

        public StatusHandlerConfig Clone()
        {
            var res = new StatusHandlerConfig { statusHandler = statusHandler, Options = Options?.Clone() };
            res.InputSidePacket.Add(InputSidePacket);
            res.ExternalInput.Add(ExternalInput);
            return res;
        }
    }
}
