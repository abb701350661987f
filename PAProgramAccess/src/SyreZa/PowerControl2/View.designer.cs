namespace SyreZa.PowerControl2
{
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/PeakPowerSchedule2.xsd")]
    public enum View
    {
        Daily,
        Weekly,
    }
}
