using System;
using Intuit.Dalvevik.Wte.Kernel.ContentAggregation;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.example/Wte/CavView")]
    public enum ActionType {
            
            None,
            
            Update,
            
            GetNextView,
            
            Callback,
            
            Back,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.example/Wte/CavView")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/Wte/CavView", IsNullable=false)]
    public enum CavDirection {
            
            VERTICAL,
            
            HORIZONTAL,
            
            NONE,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.example/Wte/CavView")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/Wte/CavView", IsNullable=false)]
    public enum CavEdge {
            
            LEFT,
            
            RIGHT,
            
            TOP,
            
            BOTTOM,
            
            ALL,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.example/Wte/CavView")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/Wte/CavView", IsNullable=false)]
    public enum CavFontAttribute {
            
            FAMILY,
            
            SIZE,
            
            WEIGHT,
            
            STYLE,
            
            DECORATION,
            
            COLOR,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.example/Wte/CavView")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/Wte/CavView", IsNullable=false)]
    public enum CavHorizontalAlignment {
            
            LEFT,
            
            CENTER,
            
            RIGHT,
            
            NONE,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.example/Wte/CavView")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/Wte/CavView", IsNullable=false)]
    public enum CavHyperDestinationType {
            
            HELP,
            
            WEB,
    }
}
