namespace Evmeria.Framework.Encryption {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.example/services", TypeName="encryptCsvType")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/services", IsNullable=true, ElementName="encryptCsvType")]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class encryptCsvType : encryptType {
        private int firstRow;
        
        private object item;
        
        public encryptCsvType() {
            this.firstRow = 0;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="firstRow")]
        public int FirstRow {
            get {
                return this.firstRow;
            }
            set {
                if ((firstRow != value)) {
                    this.firstRow = value;
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("encryptFieldsByIndex", typeof(encryptCsvTypeEncryptFieldsByIndex))]
        [System.Xml.Serialization.XmlElementAttribute("encryptFieldsByName", typeof(encryptCsvTypeEncryptFieldsByName))]
        public object Item {
            get {
                return this.item;
            }
            set {
                if ((item != value)) {
                    this.item = value;
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.example/services", TypeName="encryptCsvTypeEncryptFieldsByIndex")]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class encryptCsvTypeEncryptFieldsByIndex {
        private System.Collections.Generic.List<int> field;
        
        public encryptCsvTypeEncryptFieldsByIndex() {
        }

        public encryptCsvTypeEncryptFieldsByIndex(System.Collections.Generic.List<int> field) {
            this.field = field;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("field")]
        public System.Collections.Generic.List<int> Field {
            get {
                return this.field;
            }
            set {
                if ((this.field != value)) {
                    this.field = value;
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.example/services", TypeName="encryptCsvTypeEncryptFieldsByName")]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class encryptCsvTypeEncryptFieldsByName {
        private System.Collections.Generic.List<string> field;
        
        public encryptCsvTypeEncryptFieldsByName() {
        }

        public encryptCsvTypeEncryptFieldsByName(System.Collections.Generic.List<string> field) {
            this.field = field;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("field")]
        public System.Collections.Generic.List<string> Field {
            get {
                return this.field;
            }
            set {
                if ((this.field != value)) {
                    this.field = value;
                }
            }
        }
    }
}
