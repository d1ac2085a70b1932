// Stand-in for Mediapipe.Net (native face mesh): the protobuf types 023's StatusHandlerReflection names.
using System;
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

    // Only descriptors name the two messages: nothing reads, writes, compares or copies one, so those methods are not supported.
    public sealed class MediaPipeOptions : IMessage<MediaPipeOptions>
    {
        /// <summary>
        /// Google.Protobuf generates a message with an extension range as an IExtendableMessage,
        /// but this one implements only IMessage, so it can hold no extensions. Every parse goes
        /// through MergeFrom, so Parser yields no parsed message.
        /// </summary>
        public static MessageParser<MediaPipeOptions> Parser { get; } = new MessageParser<MediaPipeOptions>(() => new MediaPipeOptions());
        public MessageDescriptor Descriptor => MediapipeOptionsReflection.Descriptor.MessageTypes[0];

        public void MergeFrom(CodedInputStream input) => throw new NotSupportedException();
        public void MergeFrom(MediaPipeOptions other) => throw new NotSupportedException();
        public void WriteTo(CodedOutputStream output) => throw new NotSupportedException();
        public int CalculateSize() => throw new NotSupportedException();
        public bool Equals(MediaPipeOptions other) => throw new NotSupportedException();
        public MediaPipeOptions Clone() => throw new NotSupportedException();
    }

    // 023's descriptor binds its fields to these properties by name as it loads (Has/Clear for the proto2 optional).
    public sealed class StatusHandlerConfig : IMessage<StatusHandlerConfig>
    {
        public static MessageParser<StatusHandlerConfig> Parser { get; } = new MessageParser<StatusHandlerConfig>(() => new StatusHandlerConfig());
        public MessageDescriptor Descriptor => StatusHandlerReflection.Descriptor.MessageTypes[0];

        private string statusHandler;

        public string StatusHandler { get => statusHandler ?? ""; set => statusHandler = value; }
        public bool HasStatusHandler => statusHandler != null;
        public void ClearStatusHandler() => statusHandler = null;
        public RepeatedField<string> InputSidePacket { get; } = new RepeatedField<string>();
        public RepeatedField<string> ExternalInput { get; } = new RepeatedField<string>();
        public MediaPipeOptions Options { get; set; }

        public void MergeFrom(CodedInputStream input) => throw new NotSupportedException();
        public void MergeFrom(StatusHandlerConfig other) => throw new NotSupportedException();
        public void WriteTo(CodedOutputStream output) => throw new NotSupportedException();
        public int CalculateSize() => throw new NotSupportedException();
        public bool Equals(StatusHandlerConfig other) => throw new NotSupportedException();
        public StatusHandlerConfig Clone() => throw new NotSupportedException();
    }
}
