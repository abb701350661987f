using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace caslSchemas
{
    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCCapabilities2OutputOutputDataS3ACCapabilitiesRecord
    {
        public bool RateChangeSupport { get; set; }

        public bool BatteryChargeSupport { get; set; }

        public bool ACDCTransitionSupport { get; set; }

        public bool TravelAdapterSupport { get; set; }

        public bool WiredNICWakeOnLANSupport { get; set; }

        public bool WLANWakeOnLANSupport { get; set; }

        public bool WWANWakeOnLANSupport { get; set; }

        public bool AMTMESupport { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCCapabilities2OutputOutputDataS4S5ACCapabilitiesRecord
    {
        public bool RateChangeSupport { get; set; }

        public bool BatteryChargeSupport { get; set; }

        public bool ACDCTransitionSupport { get; set; }

        public bool TravelAdapterSupport { get; set; }

        public bool WiredNICWakeOnLANSupport { get; set; }

        public bool WLANWakeOnLANSupport { get; set; }

        public bool WWANWakeOnLANSupport { get; set; }

        public bool AMTMESupport { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCCapabilities2OutputOutputDataS0DCCapabilitiesRecord
    {
        public bool RateChangeSupport { get; set; }

        public bool ACDCTransitionSupport { get; set; }

        public bool ReadSupport { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCCapabilities2OutputOutputDataS3DCCapabilitiesRecord
    {
        public bool RateChangeSupport { get; set; }

        public bool ACDCTransitionSupport { get; set; }

        public bool WiredNICWakeOnLANSupport { get; set; }

        public bool WLANWakeOnLANSupport { get; set; }

        public bool WWANWakeOnLANSupport { get; set; }

        public bool AMTMESupport { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCCapabilities2OutputOutputDataS4S5DCCapabilitiesRecord
    {
        public bool RateChangeSupport { get; set; }

        public bool ACDCTransitionSupport { get; set; }

        public bool WiredNICWakeOnLANSupport { get; set; }

        public bool WLANWakeOnLANSupport { get; set; }

        public bool WWANWakeOnLANSupport { get; set; }

        public bool AMTMESupport { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    [XmlRoot(Namespace = "schemas-hp-com.casl", IsNullable = false)]
    public class GetPMCData2Output
    {
        public GetPMCData2OutputOutput Output { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCData2OutputOutput
    {
        public GetPMCData2OutputOutputData Data { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCData2OutputOutputData
    {
        public System.DateTime DateTime { get; set; }

        public bool F10BIOSSettingStateEnabled { get; set; }

        public bool CalibrationStatus { get; set; }

        public GetPMCData2OutputOutputDataS0ACPowerRecord S0ACPowerRecord { get; set; }

        public GetPMCData2OutputOutputDataS3ACPowerRecord S3ACPowerRecord { get; set; }

        public GetPMCData2OutputOutputDataS4S5ACPowerRecord S4S5ACPowerRecord { get; set; }

        public GetPMCData2OutputOutputDataS0DCPowerRecord S0DCPowerRecord { get; set; }

        public GetPMCData2OutputOutputDataS3DCPowerRecord S3DCPowerRecord { get; set; }

        public GetPMCData2OutputOutputDataS4S5DCPowerRecord S4S5DCPowerRecord { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCData2OutputOutputDataS0ACPowerRecord
    {
        public byte SampleRate { get; set; }

        public bool RateChangeOccurred { get; set; }

        public bool BatteryChargeOccurred { get; set; }

        public bool ACDCTransitionOccurred { get; set; }

        public bool TravelAdapterAttached { get; set; }

        public bool S0ReadStatusCollected { get; set; }

        public byte PowerMeasurementType { get; set; }

        public byte PowerMeasurementPrecision { get; set; }

        public int PowerData { get; set; }

        public int SamplesCollected { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCData2OutputOutputDataS3ACPowerRecord
    {
        public byte SampleRate { get; set; }

        public bool RateChangeOccurred { get; set; }

        public bool BatteryChargeOccurred { get; set; }

        public bool ACDCTransitionOccurred { get; set; }

        public bool TravelAdapterAttached { get; set; }

        public bool WiredNICWakeOnLANStatusEnabled { get; set; }

        public bool WLANWakeOnLANStatusEnabled { get; set; }

        public bool WWANWakeOnLANStatusEnabled { get; set; }

        public bool AMTMEStatusEnabled { get; set; }

        public byte PowerMeasurementType { get; set; }

        public byte PowerMeasurementPrecision { get; set; }

        public int PowerData { get; set; }

        public int SamplesCollected { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCData2OutputOutputDataS4S5ACPowerRecord
    {
        public byte SampleRate { get; set; }

        public bool RateChangeOccurred { get; set; }

        public bool BatteryChargeOccurred { get; set; }

        public bool ACDCTransitionOccurred { get; set; }

        public bool TravelAdapterAttached { get; set; }

        public bool WiredNICWakeOnLANStatusEnabled { get; set; }

        public bool WLANWakeOnLANStatusEnabled { get; set; }

        public bool WWANWakeOnLANStatusEnabled { get; set; }

        public bool AMTMEStatusEnabled { get; set; }

        public byte PowerMeasurementType { get; set; }

        public byte PowerMeasurementPrecision { get; set; }

        public int PowerData { get; set; }

        public int SamplesCollected { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCData2OutputOutputDataS0DCPowerRecord
    {
        public byte SampleRate { get; set; }

        [XmlIgnore]
        public bool SampleRateSpecified { get; set; }

        public bool RateChangeOccurred { get; set; }

        [XmlIgnore]
        public bool RateChangeOccurredSpecified { get; set; }

        public bool ACDCTransitionOccurred { get; set; }

        [XmlIgnore]
        public bool ACDCTransitionOccurredSpecified { get; set; }

        public byte PowerMeasurementType { get; set; }

        [XmlIgnore]
        public bool PowerMeasurementTypeSpecified { get; set; }

        public object PowerMeasurementPrecision { get; set; }

        public int PowerData { get; set; }

        [XmlIgnore]
        public bool PowerDataSpecified { get; set; }

        public int SamplesCollected { get; set; }

        [XmlIgnore]
        public bool SamplesCollectedSpecified { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCData2OutputOutputDataS3DCPowerRecord
    {
        public byte SampleRate { get; set; }

        public bool RateChangeOccurred { get; set; }

        public bool ACDCTransitionOccurred { get; set; }

        public byte PowerMeasurementType { get; set; }

        public byte PowerMeasurementPrecision { get; set; }

        public int PowerData { get; set; }

        public int SamplesCollected { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCData2OutputOutputDataS4S5DCPowerRecord
    {
        public byte SampleRate { get; set; }

        public bool RateChangeOccurred { get; set; }

        public bool ACDCTransitionOccurred { get; set; }

        public byte PowerMeasurementType { get; set; }

        public byte PowerMeasurementPrecision { get; set; }

        public int PowerData { get; set; }

        public int SamplesCollected { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    [XmlRoot(Namespace = "schemas-hp-com.casl", IsNullable = false)]
    public class GetPMCDataOutput
    {
        public GetPMCDataOutputOutput Output { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCDataOutputOutput
    {
        public GetPMCDataOutputOutputData Data { get; set; }

        public caslResult Result { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCDataOutputOutputData
    {
        public System.DateTime DateTime { get; set; }

        public bool F10BIOSSettingStateEnabled { get; set; }

        public bool CalibrationStatus { get; set; }

        public GetPMCDataOutputOutputDataS0Record S0Record { get; set; }

        public GetPMCDataOutputOutputDataSxRecord SxRecord { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "schemas-hp-com.casl")]
    public class caslResult
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCDataOutputOutputDataS0Record
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "schemas-hp-com.casl")]
    public class GetPMCDataOutputOutputDataSxRecord
    {
    }
}
