/*
 * Holds an Id and Value pair read from the child elements of one XML element.
 */
using System;
using System.Xml;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common
{
    public class EnumeratedValue
    {
        private int mId;
        private String mValue;

        public EnumeratedValue(XmlElement node)
        {
            foreach(XmlNode tempNode in node.ChildNodes)
            {
                // Only children named Id or Value are read. A missing child leaves its field at 0
                // or null, and Id text that is not an integer makes Convert.ToInt32 throw.
                if (tempNode.Name == "Id")
                    this.mId = Convert.ToInt32(tempNode.InnerText);
                else if (tempNode.Name == "Value")
                    this.mValue = tempNode.InnerText;
            }
        }

        public int Id {
            get {return this.mId;}
            set {this.mId = value;}
        }

        public String Value {
            get {return this.mValue;}
            set {this.mValue = value;}
        }
    }
}
