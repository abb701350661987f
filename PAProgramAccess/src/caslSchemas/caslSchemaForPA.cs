using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace caslSchemas
{
    #region Enumerated Types

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "schemas-hp-com.casl")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [Serializable]
    public enum F10FeatureState
    {

        /// <remarks/>
        enable,

        /// <remarks/>
        disable,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "schemas-hp-com.casl")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [Serializable]
    public enum technologyTypeValue
    {

        /// <remarks/>
        WWAN,

        /// <remarks/>
        WLAN,

        /// <remarks/>
        Bluetooth,

        /// <remarks/>
        GPS,

        /// <remarks/>
        Ethernet,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "schemas-hp-com.casl")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [Serializable]
    public enum onOffType
    {

        /// <remarks/>
        on,

        /// <remarks/>
        off,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "schemas-hp-com.casl")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [Serializable]
    public enum onOffUnknownType
    {

        /// <remarks/>
        on,

        /// <remarks/>
        off,

        /// <remarks/>
        unknown,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "schemas-hp-com.casl")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [Serializable]
    public enum busType
    {

        /// <remarks/>
        PCI,

        /// <remarks/>
        USB,

        /// <remarks/>
        SD,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "schemas-hp-com.casl")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [Serializable]
    public enum onDeviceManagerDeviceType
    {

        /// <remarks/>
        BusDevice,

        /// <remarks/>
        NDISDevice,

        /// <remarks/>
        ComPortDevice,

        /// <remarks/>
        ModemDevice,

        /// <remarks/>
        OtherDevice,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "schemas-hp-com.casl")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [Serializable]
    public enum fveTechnologyType
    {

        /// <remarks/>
        HPFVE,

        /// <remarks/>
        Bitlocker,

        /// <remarks/>
        Other,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "schemas-hp-com.casl")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [Serializable]
    public enum fveType
    {

        /// <remarks/>
        on,

        /// <remarks/>
        off,

        /// <remarks/>
        encrypted,

        /// <remarks/>
        encrypting,

        /// <remarks/>
        decrypted,

        /// <remarks/>
        decrypting,
    }
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "schemas-hp-com.casl")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [Serializable]
    public enum yesNoType
    {

        /// <remarks/>
        yes,

        /// <remarks/>
        no,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "schemas-hp-com.casl")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [Serializable]
    public enum SMCLocationType
    {

        /// <remarks/>
        Default,

        /// <remarks/>
        Embedded,

        /// <remarks/>
        Path,
    }

    #endregion

}
