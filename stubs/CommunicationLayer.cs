// Stand-in for Nati.CommunicationLayer, the tympanometer's own library, which can't be had: a
// simulated device with a normal ear and the three calibration cavities.
namespace Nati.CommunicationLayer
{
    public enum Stimuli
    {
        NONE,
        LEFT_EAR_PULSE_TONE,
        RIGHT_EAR_PULSE_TONE,
    }

    public class Device
    {
        private const int ReflexThreshold = 85;
        private static readonly double[] cavities = { 0.5, 2, 5 };
        private int cavity = -1;

        /// <summary>
        /// Admittance change in ml: none below the reflex threshold, 0.02 at it, more the louder.
        /// </summary>
        public double Present(Stimuli stimulus, int frequency, int level)
        {
            if (stimulus == Stimuli.NONE || level < ReflexThreshold)
                return 0;
            return 0.02 + (level - ReflexThreshold) * 0.004;
        }

        /// <summary>
        /// The probe is moved on to the next cavity each time, 0.5, 2 and 5 ml in turn.
        /// </summary>
        public double MeasureCavityVolume()
        {
            cavity = (cavity + 1) % cavities.Length;
            return cavities[cavity];
        }

        public void EndCalibration()
        {
            // The simulated probe has nothing to switch off.
        }
    }
}
