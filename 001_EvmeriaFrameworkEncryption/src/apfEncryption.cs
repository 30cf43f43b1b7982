namespace Evmeria.Framework.Encryption {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.example/services", TypeName="apfEncryption")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/services", IsNullable=false, ElementName="apfEncryption")]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class apfEncryption {
        private System.Collections.Generic.List<encryptType> items;
        
        public apfEncryption() {
        }

        public apfEncryption(System.Collections.Generic.List<encryptType> items) {
            this.items = items;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("encryptAqd", typeof(encryptAqdType))]
        [System.Xml.Serialization.XmlElementAttribute("encryptCsv", typeof(encryptCsvType))]
        public System.Collections.Generic.List<encryptType> Items {
            get {
                return this.items;
            }
            set {
                if ((items != value)) {
                    this.items = value;
                }
            }
        }
    }
}
