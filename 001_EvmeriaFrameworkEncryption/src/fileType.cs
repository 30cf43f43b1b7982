namespace Evmeria.Framework.Encryption {
    using System.Xml.Serialization;
    using System;
    using System.CodeDom.Compiler;
    using System.Xml;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://provider.example/services", TypeName="fileType")]
    [System.Xml.Serialization.XmlRootAttribute("fileType", Namespace="http://provider.example/services", IsNullable=false)]
    public enum fileType {
        
        [System.Xml.Serialization.XmlEnumAttribute("csv")]
        csv,
        
        [System.Xml.Serialization.XmlEnumAttribute("aqd")]
        aqd,
    }
}
