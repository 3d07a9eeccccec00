using System;
using System.Drawing.Imaging;
using System.Linq;
using BrataLix.Lorlavia;

namespace BrataLix.Lorlavia
{
    /// <summary>
    /// This class is used internally to hold the temperature conversion parameters.
    /// </summary>
    internal class ThermalCal
    {
        ///<summary>
        ///version of the algorithm in use
        ///</summary> 
        byte _algoVersion = 0;
        ///<summary>
        ///Effective average lambda of the radiance domain that the imaging system observes.
        ///Only used if algorithm version less than or equal 3, also called Thermal Lambda
        ///</summary> 
        float _averageLambda = 0;
        ///<summary>
        ///flux transfer
        ///Only used if algorithm version less than or equal 3, also called Responsivity        
        ///</summary> 
        float _fluxTransfer = 0;

        ///<summary>
        ///linear log breakpooint indicates the temperature where the linear region ends and the log region begins. 
        ///If all waveforms are valid then xrLowTemperature<xrLinLogTransition<xrHighTemperature.
        ///</summary> 
        ushort _linLog = 0;

        ///<summary>
        ///xrLowTemperature represents the lowest temperature at which valid data are acquired.
        ///Used for bookkeeping of the data.
        ///</summary> 
        ushort _lowTemp = 0;
        ///<summary>
        ///xrHighTemperature represents the highest temperature at which valid data are acquired.
        ///Used for bookkeeping of the data.
        ///</summary> 
        ushort _highTemp = 0;

        /// <summary>
        /// Sensor compensation factor
        /// adjust the entire radiance waveform by a single multiplicative value
        /// Only used with algorithm version 4 and higher, also can be called Thermal Gain
        /// </summary>
        float _sensorCompFactor = 0;

        /// <summary>
        /// Sensor compensation target - the power of 10 to what you want the sensor compensation factor value to be raised
        /// example code to use when getting the new factor:
        /// new_factor = old_factor * new_lValue / old_lValue
        /// where:
        /// new_factor = (float)Math.Pow(10.0, cx_Sensor_Compensation_Target)
        /// old_factor = cx_Sensor_Compensation_Factor = sensor_compensation_factor
        /// new_lValue = measure at new_factor
        /// old_lValue = measure at old_factor
        /// </summary>
		float _sensorCompTarget = 0;

        ///<summary>
        ///low valid temperature
        ///</summary> 
        ushort _lowValidTemp = 0;
        ///<summary>
        ///high valid temperature
        ///</summary> 
        ushort _highValidTemp = 0;

        #region Calibrations

        /// <summary>
        /// Gets or sets the version of the temperature conversion algorithm in use
        /// </summary>
        public byte AlgorithmVersion
        {
            // Selects which calibration fields apply: versions up to 3 use AverageLambda and
            // FluxTransfer, version 4 and higher use SensorCompFactor.
            get { return _algoVersion; }
            set { _algoVersion = value; }

        }

        /// <summary>
        /// Thermal Lambda; only meaningful when AlgorithmVersion is 3 or lower.
        /// </summary>
        public float AverageLambda
        {
            get { return _averageLambda; }
            set { _averageLambda = value; }

        }

        ///<summary>
        ///flux transfer from the existing code, (float)(WeldSDK) Thermal Calibration - "cx_Flux_Transfer";
        ///Only used if algorithm version less than or equal 3, also called Responsivity 
        ///</summary> 
        public float FluxTransfer
        {
            get { return _fluxTransfer; }
            set { _fluxTransfer = value; }
        }

        ///<summary>
        ///Linear-Log Transition:  indicates the temperature where the linear region ends and the log region begins.
        ///from the existing code (ushort)(WeldSDK) Thermal Calibration - "cx_Lin_Log_Transition"
        ///PIR_432:  ushort cx_Lin_Log_Transition
        ///PIR_446:  ushort cx_Lin_Log_Transition
        ///</summary> 
        public ushort LinLogTransition
        {
            // For valid data this should lie strictly between LowTemperature and HighTemperature;
            // the setter does not enforce that ordering.
            get { return _linLog; }
            set { _linLog = value; }

        }
        ///<summary>
        ///from existing code, Low Temperature : xrLowTemperature represents the lowest temperature at which valid data are acquired, otherwise unknown.
        ///Used for bookkeeping of the data.
        ///from the existing code (ushort)(WeldSDK) Thermal Calibration - "cx_Low_Temperature"
        ///PIR_432:  ushort cx_Low_Temperature
        ///PIR_446:  ushort cx_Low_Temperature
        ///</summary> 
        public ushort LowTemperature
        {
            // No check against HighTemperature is made, so a low value above the high one is
            // stored as given.
            get { return _lowTemp; }
            set { _lowTemp = value; }

        }

        ///<summary>
        ///High Temperature : the highest temperature at which valid data are acquired,
        ///from the existing code (ushort)(WeldSDK) Thermal Calibration - "cx_High_Temperature"
        ///Used for bookkeeping of the data.
        ///PIR_432:  ushort cx_High_Temperature
        ///PIR_446:  ushort cx_High_Temperature
        ///</summary> 
        public ushort HighTemperature
        {
            get { return _highTemp; }
            set { _highTemp = value; }

        }
        ///<summary>
        ///from the existing code, Low Temperature: Sets the temperature at which we no longer trust the data.
        ///from the existing code (ushort)(WeldSDK) Thermal Calibration - "cx_Low_Valid_Temperature"
        ///</summary> 
        public ushort LowValidTemperature
        {
            // Together with HighValidTemperature this bounds the range in which converted values
            // are trusted; neither setter checks the pair's order.
            get { return _lowValidTemp; }
            set { _lowValidTemp = value; }

        }

        ///<summary>
        ///from the existing code, High Temperature: The temperature under which we trust the data.
        ///from the existing code (ushort)(WeldSDK) Thermal Calibration - "cx_High_Valid_Temperature"
        ///</summary> 
        public ushort HighValidTemperature
        {
            get { return _highValidTemp; }
            set { _highValidTemp = value; }

        }

        /// <summary>
        ///Sensor compensation factor (float)(WeldSDK) Thermal Calibration - "cx_Sensor_Compensation_Factor".
        ///adjust the entire radiance waveform by a single multiplicative value
        ///Only used with algorithm version 4 and higher, also can be called Thermal Gain
        /// </summary>
        public float SensorCompFactor
        {
            // Multiplies the whole radiance waveform; a value of 0 from the default field would
            // zero every reading if used before loading.
            get { return _sensorCompFactor; }
            set { _sensorCompFactor = value; }

        }

        /// <summary>
        ///Sensor Compensation Target  (float)(WeldSDK) Thermal Calibration - "CX_SENSOR_COMPENSATION_TARGET"
        /// the power of 10 to what you want the sensor compensation factor value to be raised
        /// example code to use when getting the new factor:
        /// new_factor = old_factor * new_lValue / old_lValue
        /// where:
        /// new_factor = (float)Math.Pow(10.0, cx_Sensor_Compensation_Target)
        /// old_factor = cx_Sensor_Compensation_Factor = sensor_compensation_factor
        /// new_lValue = measure at new_factor
        /// old_lValue = measure at old_factor
        /// </summary>
        public float SensorCompTarget
        {
            // A power of ten: a target of 2 means the desired factor is 100, and the new factor is
            // old_factor * new_lValue / old_lValue.
            get { return _sensorCompTarget; }
            set { _sensorCompTarget = value; }

        }

        #endregion //Calibrations


        /// <summary>
        /// flags if the thermal calibration has been loaded or not
        /// </summary>
        public bool IsLoaded = false;


        /// <summary>
        /// Native calibration object; this class neither allocates nor frees it.
        /// </summary>
        unsafe WeldSDK.ThermalCal* pImpl;
    }
}
