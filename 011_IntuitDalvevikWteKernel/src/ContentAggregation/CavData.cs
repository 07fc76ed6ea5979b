namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    using System;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://intuit.com/Dalvevik/Wte/CavView")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://intuit.com/Dalvevik/Wte/CavView", IsNullable=false)]
    public enum CavNodeType
    {

        /// <remarks/>
        TEXT,
        /// <remarks/>
        STYLE,
        /// <remarks/>
        HYPER,
        /// <remarks/>
        VALUE_OF,
        /// <remarks/>
        PARAGRAPH,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://intuit.com/Dalvevik/Wte/CavView")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://intuit.com/Dalvevik/Wte/CavView", IsNullable=false)]
    public enum CavStyleCategoryType
    {

        /// <remarks/>
        FONT,
        /// <remarks/>
        BACKGROUND,
        /// <remarks/>
        BORDERS,
        /// <remarks/>
        MARGINS,
        /// <remarks/>
        PADDING,
        /// <remarks/>
        ALIGNMENT,
        /// <remarks/>
        KEY_VALUES,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://intuit.com/Dalvevik/Wte/CavView")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://intuit.com/Dalvevik/Wte/CavView", IsNullable=false)]
    public enum CavVerticalAlignment
    {

        /// <remarks/>
        TOP,
        /// <remarks/>
        MIDDLE,
        /// <remarks/>
        BOTTOM,

        /// <remarks/>
        NONE,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://intuit.com/Dalvevik/Wte/CavView")]
    public enum WidthType
    {

        /// <remarks/>
        Percentage,

        /// <remarks/>
        ContentSize,

        /// <remarks/>
        Remainder,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://intuit.com/Dalvevik/Wte/CavView")]
    public enum CavViewType
    {

        /// <remarks/>
        Interview,

        /// <remarks/>
        Form,
    }
}
