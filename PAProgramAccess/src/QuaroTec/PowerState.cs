namespace QuaroTec
{
    /// <summary>
    /// These members have the same names and order as QuaroTec.Xml.PowerState, so the ordinal
    /// values line up.
    /// </summary>
    public enum PowerState
    {
        On,
        Sleep,
        Hibernate
    }
}
