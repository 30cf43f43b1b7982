namespace Evmeria.Framework.Encryption {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.example/services", TypeName="encryptAqdType")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/services", IsNullable=true, ElementName="encryptAqdType")]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class encryptAqdType : encryptType {
        private System.Collections.Generic.List<string> encryptFields;
        
        public encryptAqdType() {
        }

        public encryptAqdType(System.Collections.Generic.List<string> encryptFields) {
            this.encryptFields = encryptFields;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(ElementName="encryptFields")]
        [System.Xml.Serialization.XmlArrayItemAttribute("field", IsNullable=false)]
        public System.Collections.Generic.List<string> EncryptFields {
            get {
                return this.encryptFields;
            }
            set {
                if ((this.encryptFields != value)) {
                    this.encryptFields = value;
                }
            }
        }
    }
}
