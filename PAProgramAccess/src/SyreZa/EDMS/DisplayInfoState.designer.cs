namespace SyreZa.EDMS
{
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://tempuri.org/EDMS.xsd")]
    public enum DisplayInfoState
    {
        Off,
        On,
        Sleep,
        Unknown,
    }
}
