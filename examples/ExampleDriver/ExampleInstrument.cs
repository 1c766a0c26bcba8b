using System;
using System.Reflection;

[assembly: AssemblyTrademark("Example Trademark")]

namespace ExampleDriver
{
    /// <summary>A small instrument driver class: a ranged setting and a measurement.</summary>
    public class ExampleInstrument
    {
        private double _voltage;

        public double Voltage
        {
            get { return _voltage; }
            set
            {
                if (value < 0 || value > 10)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _voltage = value;
            }
        }

        public string Measure(int channel)
        {
            try
            {
                return string.Format("CH{0}={1}", channel, Voltage);
            }
            finally
            {
                _voltage = Math.Round(_voltage, 3);
            }
        }
    }
}
