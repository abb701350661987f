namespace QuaroTec.Xml
{
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/Schedule.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    public enum PowerState
    {
        On,
        Sleep,
        Hibernate,
    }
}
