// STAND-IN for the outside design framework (namespaces com.dassault_systemes.dsxdev.codegen.*),
// which no registry serves. Only what src/ uses, written from its callers; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.ComponentModel;

namespace com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.ComponentModel
{
    /// <summary> What a model object stands for </summary>
    public enum VSDModelObjectType
    {
        VSD_PROPERTY,
        VSD_OBJECT
    }

    /// <summary>
    /// A node of a model: its type, named text attributes and named child objects (properties),
    /// both kept in their order.
    /// </summary>
    public class VSDModelObject
    {
        internal VSDModelObjectType _type;
        internal List<KeyValuePair<string, string>> _attributes = new List<KeyValuePair<string, string>>();
        internal List<KeyValuePair<string, VSDModelObject>> _properties = new List<KeyValuePair<string, VSDModelObject>>();

        public VSDModelObject(VSDModelObjectType iType)
        {
            _type = iType;
        }

        /// <summary> Sets an attribute, in place when it exists, else last </summary>
        public void SetAttribute(string iName, string iValue)
        {
            Set(_attributes, iName, iValue);
        }

        /// <summary> The attribute's value, null when absent </summary>
        public string GetAttribute(string iName)
        {
            return _attributes.FirstOrDefault(a => a.Key == iName).Value;
        }

        /// <summary> Sets a property, in place when it exists, else last </summary>
        public void SetProperty(string iName, VSDModelObject iValue)
        {
            Set(_properties, iName, iValue);
        }

        /// <summary> The property's object, null when absent </summary>
        public VSDModelObject GetProperty(string iName)
        {
            return _properties.FirstOrDefault(p => p.Key == iName).Value;
        }

        private static void Set<T>(List<KeyValuePair<string, T>> ioList, string iName, T iValue)
        {
            int i = ioList.FindIndex(e => e.Key == iName);
            if (i < 0)
                ioList.Add(new KeyValuePair<string, T>(iName, iValue));
            else
                ioList[i] = new KeyValuePair<string, T>(iName, iValue);
        }
    }
}

namespace com.dassault_systemes.dsxdev.codegen.Infra
{
    /// <summary> Model objects to XML text and back </summary>
    public static class VSDModelObjectPersistence
    {
        /// <summary> The object as XML text </summary>
        public static string Serialize(VSDModelObject iObject)
        {
            return ToXml(iObject).ToString();
        }

        /// <summary> The object that Serialize wrote; other text throws </summary>
        public static VSDModelObject Deserialize(string iText)
        {
            return FromXml(XElement.Parse(iText));
        }

        private static XElement ToXml(VSDModelObject iObject)
        {
            return new XElement("Object", new XAttribute("Type", iObject._type),
                iObject._attributes.Select(a => new XElement("Attribute", new XAttribute("Name", a.Key), new XAttribute("Value", a.Value))),
                iObject._properties.Select(p => new XElement("Property", new XAttribute("Name", p.Key), ToXml(p.Value))));
        }

        private static VSDModelObject FromXml(XElement iElement)
        {
            if (iElement.Name != "Object")
                throw new FormatException("Not a model object: " + iElement.Name);
            VSDModelObject o = new VSDModelObject((VSDModelObjectType)Enum.Parse(typeof(VSDModelObjectType), (string)iElement.Attribute("Type")));
            foreach (XElement e in iElement.Elements())
            {
                string name = (string)e.Attribute("Name") ?? throw new FormatException("No name: " + e);
                if (e.Name == "Attribute")
                    o.SetAttribute(name, (string)e.Attribute("Value") ?? throw new FormatException("No value: " + e));
                else if (e.Name == "Property")
                    o.SetProperty(name, FromXml(e.Elements().Single()));
                else
                    throw new FormatException("Not a model element: " + e.Name);
            }
            return o;
        }
    }
}

namespace com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.CodeModel
{
    /// <summary> User code of a document </summary>
    public class VSDUserCode
    {
    }
}

namespace com.dassault_systemes.dsxdev.codegen.Infra.Tools
{
    /// <summary> Services by their type </summary>
    public class VSDServiceProvider : IServiceProvider
    {
        private Dictionary<Type, object> _services = new Dictionary<Type, object>();

        /// <summary> Adds or replaces the service of a type </summary>
        public void AddService(Type iServiceType, object iService)
        {
            _services[iServiceType] = iService;
        }

        /// <summary> The service of a type, null when absent </summary>
        public object GetService(Type iServiceType)
        {
            object service;
            _services.TryGetValue(iServiceType, out service);
            return service;
        }
    }
}
