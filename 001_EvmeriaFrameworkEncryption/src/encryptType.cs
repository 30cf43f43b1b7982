namespace Evmeria.Framework.Encryption {
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.example/services", TypeName="encryptType")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/services", IsNullable=true, ElementName="encryptType")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(encryptCsvType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(encryptAqdType))]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class encryptType {
        private string key;
        private string iv;
        private string checkString;
        private string mapFilename;
        private string fileName;
        private string format;
        private string seperator;
        private bool deleteSourceFile;
        
        public encryptType() {
            this.mapFilename = "";
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="key")]
        public string Key {
            get {
                return this.key;
            }
            set {
                if ((key != value)) {
                    this.key = value;
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="salt")]
        public string IV {
            get {
                return this.iv;
            }
            set {
                if ((iv != value)) {
                    this.iv = value;
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="checkString")]
        public string CheckString {
            get {
                return this.checkString;
            }
            set {
                if ((checkString != value)) {
                    this.checkString = value;
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="mapFilename")]
        [System.ComponentModel.DefaultValueAttribute("")]
        public string MapFilename {
            get {
                return this.mapFilename;
            }
            set {
                if ((mapFilename != value)) {
                    this.mapFilename = value;
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="fileName")]
        public string FileName {
            get {
                return this.fileName;
            }
            set {
                if ((fileName != value)) {
                    this.fileName = value;
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="format")]
        public string Format {
            get {
                if ((this.format == null)) {
                    this.format = "X";
                }
                return this.format;
            }
            set {
                if ((format != value)) {
                    this.format = value;
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="seperator")]
        public string Seperator {
            get {
                if ((this.seperator == null)) {
                    this.seperator = "\",\"";
                }
                return this.seperator;
            }
            set {
                if ((seperator != value)) {
                    this.seperator = value;
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="deleteSourceFile")]
        public bool DeleteSourceFile {
            get {
                return this.deleteSourceFile;
            }
            set {
                if ((deleteSourceFile != value)) {
                    this.deleteSourceFile = value;
                }
            }
        }
    }
}
