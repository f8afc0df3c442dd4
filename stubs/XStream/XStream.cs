// Stand-in for the XStream library (Xstream.Core): objects to and from XML by reflection over fields, with type aliases.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace Xstream.Core
{
    /// <summary>
    /// Turns an object graph into indented XML and back. ToXml names the root element after the
    /// type's alias or full name and writes each non-null field that is not marked NonSerialized,
    /// base-class fields first, as a child element, adding a class attribute when the runtime type
    /// differs from the declared one. FromXml resolves element names through the same alias table,
    /// searches the loaded assemblies and caches what it finds. It fills fields without running a
    /// constructor when no parameterless one exists. Arrays appear as "name-array" elements of item
    /// elements, and null as an empty "null" element.
    /// </summary>
    public class XStream
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private readonly Dictionary<Type, string> names = new Dictionary<Type, string>();

        public XStream()
        {
            Type[] basic = { typeof(string), typeof(int), typeof(long), typeof(bool), typeof(double), typeof(float), typeof(short), typeof(byte), typeof(char), typeof(object) };
            string[] basicNames = { "string", "int", "long", "boolean", "double", "float", "short", "byte", "char", "object" };
            for (int i = 0; i < basic.Length; i++)
            {
                types[basicNames[i]] = basic[i];
                names[basic[i]] = basicNames[i];
            }
        }

        // Reading: the latest alias of a name wins. Writing: a type keeps its first name (basic types keep theirs).
        public void Alias(string name, Type type)
        {
            types[name] = type;
            if (!names.ContainsKey(type))
            {
                names[type] = name;
            }
        }

        public string ToXml(object obj)
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                if (obj == null)
                {
                    w.WriteStartElement("null");
                    w.WriteEndElement();
                }
                else
                {
                    Write(w, NameOf(obj.GetType()), obj, obj.GetType());
                }
            }
            return sb.ToString();
        }

        public object FromXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.LoadXml(xml);
            XmlElement root = doc.DocumentElement;
            return root.Name == "null" ? null : Read(root, TypeOf(root.Name));
        }

        private void Write(XmlWriter w, string element, object value, Type declared)
        {
            Type type = value.GetType();
            w.WriteStartElement(element);
            if (type != (Nullable.GetUnderlyingType(declared) ?? declared))
            {
                w.WriteAttributeString("class", NameOf(type));
            }
            if (value is bool)
            {
                w.WriteString((bool)value ? "true" : "false");
            }
            else if (type == typeof(string) || type.IsPrimitive || type.IsEnum || value is decimal)
            {
                w.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is DateTime)
            {
                w.WriteString(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
            }
            else if (type.IsArray)
            {
                foreach (object item in (Array)value)
                {
                    if (item == null)
                    {
                        w.WriteStartElement("null");
                        w.WriteEndElement();
                    }
                    else
                    {
                        Write(w, NameOf(item.GetType()), item, item.GetType());
                    }
                }
            }
            else
            {
                foreach (FieldInfo field in Fields(type))
                {
                    object fieldValue = field.GetValue(value);
                    if (fieldValue != null)
                    {
                        Write(w, field.Name, fieldValue, field.FieldType);
                    }
                }
            }
            w.WriteEndElement();
        }

        private object Read(XmlElement e, Type declared)
        {
            string cls = e.GetAttribute("class");
            Type type = cls.Length > 0 ? TypeOf(cls) : (Nullable.GetUnderlyingType(declared) ?? declared);
            List<XmlElement> children = new List<XmlElement>();
            foreach (XmlNode node in e.ChildNodes)
            {
                if (node is XmlElement)
                {
                    children.Add((XmlElement)node);
                }
            }
            if (type == typeof(string) || (type == typeof(object) && children.Count == 0))
            {
                return e.InnerText;
            }
            string text = e.InnerText.Trim();
            if (type == typeof(bool))
            {
                return text == "true" || text == "1";
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), children.Count);
                for (int i = 0; i < children.Count; i++)
                {
                    array.SetValue(children[i].Name == "null" ? null : Read(children[i], TypeOf(children[i].Name)), i);
                }
                return array;
            }
            if (type.IsAbstract || type.IsInterface)
            {
                throw new XmlException("No concrete type for element " + e.Name + " (" + type.FullName + ")");
            }
            object obj = type.IsValueType || type.GetConstructor(FieldFlags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null
                ? FormatterServices.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            foreach (XmlElement child in children)
            {
                FieldInfo field = FindField(type, child.Name);
                if (field != null)
                {
                    field.SetValue(obj, Read(child, field.FieldType));
                }
            }
            return obj;
        }

        private static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                List<FieldInfo> own = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (!f.IsNotSerialized && !f.Name.Contains("<"))
                    {
                        own.Add(f);
                    }
                }
                fields.InsertRange(0, own);
            }
            return fields;
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, FieldFlags);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        private string NameOf(Type type)
        {
            string name;
            if (names.TryGetValue(type, out name))
            {
                return name;
            }
            return type.IsArray ? NameOf(type.GetElementType()) + "-array" : type.FullName;
        }

        private Type TypeOf(string name)
        {
            Type type;
            if (types.TryGetValue(name, out type))
            {
                return type;
            }
            if (name.EndsWith("-array"))
            {
                type = TypeOf(name.Substring(0, name.Length - 6)).MakeArrayType();
            }
            else
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(name);
                    if (type != null)
                    {
                        break;
                    }
                }
            }
            if (type == null)
            {
                throw new XmlException("Unknown type name: " + name);
            }
            types[name] = type;
            return type;
        }
    }
}
