// Stand-in for System.Device.Gpio: a machine with no GPIO pins, so no pin can be opened or written.
using System;

namespace System.Device.Gpio
{
    public enum PinMode { Output }

    public struct PinValue
    {
        private readonly bool high;

        private PinValue(bool high) => this.high = high;

        public static PinValue Low => new PinValue(false);

        public static PinValue High => new PinValue(true);
    }

    public class GpioController : IDisposable
    {
        /// <summary>
        /// Always throws; the library's controller opens the pin through its platform driver.
        /// </summary>
        public void OpenPin(int pinNumber, PinMode mode) => throw new InvalidOperationException($"This machine has no GPIO pin {pinNumber}.");

        public void Write(int pinNumber, PinValue value) => throw new InvalidOperationException($"GPIO pin {pinNumber} is not open.");

        public void ClosePin(int pinNumber) => throw new InvalidOperationException($"GPIO pin {pinNumber} is not open.");

        public void Dispose()
        {
        }
    }
}
