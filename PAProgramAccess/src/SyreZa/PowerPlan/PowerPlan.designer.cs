namespace SyreZa.PowerPlan
{
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://tempuri.org/PowerPlan.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum PowerSourcePCIExpressLinkState
    {
        Off,
        ModeratePowerSavings,
        MaximumPowerSavings,
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://tempuri.org/PowerPlan.xsd")]
    public enum PowerSourcePowerButtonsLidLidClose
    {
        DoNothing,
        Sleep,
        Hibernate,
        Shutdown,
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://tempuri.org/PowerPlan.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum PowerSourcePowerButtonsLidPowerButton
    {
        DoNothing,
        Sleep,
        Hibernate,
        ShutDown,
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://tempuri.org/PowerPlan.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum PowerSourcePowerButtonsLidSleepButton
    {
        DoNothing,
        Sleep,
        Hibernate,
        ShutDown,
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://tempuri.org/PowerPlan.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum PowerSourceProcessorPowerManagementSystemCoolingPolicy
    {
        Passive,
        Active,
    }
}
