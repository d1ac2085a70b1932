using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.Tests
{
    /// <summary>
    /// Plays the adapter's bus for the drivers: every reply starts with the echoed command byte.
    /// 0xA0 is the collision scan, 0xA1-0xAF assign an address (or select the probe that has it),
    /// 0xB9 reads the serial number, 0xB0 the state, 0xB1 (0xB3 in auto mode) a measurement and 0xB6
    /// the error.
    /// </summary>
    internal class SimulatedBus : CKPort
    {
        internal class SimulatedProbe
        {
            public byte TypeId, Version, State, Error;
            public byte[] SerialNumber;
            public short Raw;
            public byte Address;
        }

        private readonly List<SimulatedProbe> probes = new List<SimulatedProbe>();
        private SimulatedProbe selected;
        public readonly List<byte[]> Commands = new List<byte[]>();

        public SimulatedBus() : base("simulated")
        {
        }

        public SimulatedProbe Attach(byte typeId, short raw, params byte[] serialNumber)
        {
            var probe = new SimulatedProbe { TypeId = typeId, Version = 0x12, Raw = raw, SerialNumber = serialNumber };
            probes.Add(probe);
            return probe;
        }

        public override byte[] DoCommandWithTimeOut(int expectedReadBytesCount, int timeOut_ms, params byte[] cmd)
        {
            Commands.Add(cmd);
            var reply = new byte[expectedReadBytesCount];
            reply[0] = cmd[0];
            byte command = cmd[0];
            var waiting = probes.FirstOrDefault(p => p.Address == 0);
            if (command == 0xA0 && waiting != null)
            {
                // One probe answers: its id low and high byte, each followed by its complement.
                reply[1] = 0x5A; reply[2] = 0xA5; reply[3] = 0x3C; reply[4] = 0xC3;
            }
            else if (command >= 0xA1 && command <= 0xAF)
            {
                selected = probes.FirstOrDefault(p => p.Address == command);
                if (selected == null && waiting != null)
                {
                    selected = waiting;
                    selected.Address = command;
                    reply[1] = selected.TypeId;
                    reply[2] = selected.Version;
                }
                else if (selected != null)
                    reply[1] = selected.State;
            }
            else if (command == 0xB9)
                selected.SerialNumber.CopyTo(reply, 1);
            else if (command == 0xB0)
                reply[1] = selected.State;
            else if (command == 0xB1 || command == 0xB3)
            {
                reply[1] = selected.State;
                reply[2] = (byte)(selected.Raw & 0xFF);
                reply[3] = (byte)(selected.Raw >> 8);
            }
            else if (command == 0xB6)
                reply[1] = selected.Error;
            return reply;
        }

        public override byte[] DoCommand(int expectedReadBytesCount, params byte[] cmd) => DoCommandWithTimeOut(expectedReadBytesCount, 2000, cmd);
    }
}
