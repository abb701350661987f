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
