/*
 * Serializable containers for power-meter readings and battery data. PMCData holds six Buckets,
 * one each for the S0, S3 and S4S5 states on AC and on DC. Each Bucket turns its raw sum and
 * sample count into an average milliwatt value, optionally corrected with a PMCCalibrationData.
 * PowerData pairs those readings with the battery list and decides whether the machine runs on AC
 * from the batteries' state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PAProgramAccess
{
    [Serializable]
    public class PMCData
    {
        public PMCData(PMCData.Bucket s0AC, PMCData.Bucket s3AC, PMCData.Bucket s4S5AC, PMCData.Bucket s0DC, PMCData.Bucket s3DC, PMCData.Bucket s4S5DC, bool isCalibrated, bool isF10Enabled)
        {
            S0AC = s0AC;
            S3AC = s3AC;
            S4S5AC = s4S5AC;
            S0DC = s0DC;
            S3DC = s3DC;
            S4S5DC = s4S5DC;
            IsCalibrated = isCalibrated;
            IsF10Enabled = isF10Enabled;
        }

        [Serializable]
        public class Bucket
        {
            public Bucket(int powerData, int sampleCount, int sampleRateMS, bool isTravelAdapterAttached, bool batteryChargeOccurred)
            {
                PowerData = powerData;
                SampleCount = sampleCount;
                SampleRateMS = sampleRateMS;
                IsTravelAdapterAttached = isTravelAdapterAttached;
                BatteryChargeOccurred = batteryChargeOccurred;
            }
            public int PowerData { get; private set; }
            public int SampleCount { get; private set; }
            public int SampleRateMS { get; private set; }
            public bool IsTravelAdapterAttached { get; private set; }
            public bool BatteryChargeOccurred { get; private set; }

            /// <summary>
            /// Returns 0 for overflowed buckets. A bucket with no samples gives 0/0 = NaN, which is
            /// also turned into 0. Example: PowerData 12000 over 4 samples gives 3000. With Gain 2
            /// and Offset 100 this becomes (1500 - 100) / 0.85 ≈ 1647.06.
            /// </summary>
            public double GetMilliWatts(PMCCalibrationData calibration)
            {
                if (IsOverflow)
                    return 0;

                double rawMilliWatts = (PowerData / (double)SampleCount);
                if(Double.IsNaN(rawMilliWatts))
                    rawMilliWatts = 0;
                // Without calibration the raw average is returned with neither the gain, offset
                // nor efficiency correction applied.
                if (calibration == null)
                    return rawMilliWatts;

                return (rawMilliWatts / calibration.Gain - calibration.Offset) / .85; // for MELDANOR 3.X, divide by efficiency rate of .85(15% Loss from Board Components)
            }

            public long LengthInMS
            {
                get
                {
                    if (IsOverflow)
                        return 0;
                    // Example: 600 samples at 1000 ms give 600000 ms.
                    return SampleCount * SampleRateMS;
                }
            }

            public bool IsOverflow
            {
                // A value of -1 in either field marks overflow, and GetMilliWatts and LengthInMS
                // both return 0 for it.
                get { return PowerData == -1 || SampleCount == -1; }
            }
        }

        public Bucket S0AC { get; private set; }
        public Bucket S3AC { get; private set; }
        public Bucket S4S5AC { get; private set; }
        public Bucket S0DC { get; private set; }
        public Bucket S3DC { get; private set; }
        public Bucket S4S5DC { get; private set; }
        public bool IsCalibrated { get; private set; }
        public bool IsF10Enabled { get; private set; }
    }

    /// <summary>
    /// Runtime Battery Usage data storage class for MELDANOR3.0
    /// </summary>
    [Serializable]
    public class PowerData
    {
        public PowerData(PMCData pmc, List<BatteryPowerInformation> batteries)
        {
            PMCData = pmc;
            Batteries = batteries;
        }

        public PMCData PMCData { get; private set; }
        public List<BatteryPowerInformation> Batteries { get; private set; }

        public bool OnAC
        {
            // A missing or empty battery list counts as AC, and so do charging or charged
            // batteries. Only a negative summed consumption rate means DC.
            get { return (Batteries == null || Batteries.Count == 0 || Batteries.HistDB_GetBatteryState() != BatteryState.Discharging);}
        }
    }

    [Serializable]
    public class PMCCapabilities
    {
        public PMCCapabilities(int maximumACValue)
        {
            MaximumACValue = maximumACValue;
        }

        public int MaximumACValue { get; private set; }
    }

    [Serializable]
    public class PMCCalibrationData
    {
        public PMCCalibrationData(double gain, double offset, bool isCalibrated)
        {
            Gain = gain;
            Offset = offset;
            IsCalibrated = isCalibrated;
        }
        /// <summary>
        /// Gain divides the raw average and Offset is then subtracted, both in
        /// Bucket.GetMilliWatts.
        /// </summary>
        public double Gain { get; private set; }
        public double Offset { get; private set; }
        public bool IsCalibrated { get; private set; }

    }
}
