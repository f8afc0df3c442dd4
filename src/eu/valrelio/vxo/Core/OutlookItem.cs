/*
 * Wraps an untyped Outlook or Redemption object and reaches its members by name through
 * reflection, so any item kind exposing EntryID, Importance, Display or Send can be used. A member
 * the wrapped object lacks fails only when it is called.
 */
using System;
using System.Reflection;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace eu.valrelio.vxo.Core
{
    /// <summary>
    /// Wraps an Outlook or Redemption item of any kind and reaches the members all kinds share
    /// by name.
    /// </summary>
    public class OutlookItem
    {
        private readonly object item;

        public OutlookItem(object item)
        {
            this.item = item;
        }

        public object InnerObject
        {
            get { return item; }
        }

        public string EntryID
        {
            get { return (string)GetPropertyValue("EntryID"); }
        }

        public Outlook.OlImportance Importance
        {
            // Convert.ToInt32 accepts both an enum value and a plain integer from the underlying
            // property.
            get { return (Outlook.OlImportance)Convert.ToInt32(GetPropertyValue("Importance")); }
            set { SetPropertyValue("Importance", (int)value); }
        }

        public void Display()
        {
            // Type.Missing is passed for Display's optional argument.
            item.GetType().InvokeMember("Display", BindingFlags.InvokeMethod, null, item, new object[] { Type.Missing });
        }

        public void Send()
        {
            item.GetType().InvokeMember("Send", BindingFlags.InvokeMethod, null, item, null);
        }

        private object GetPropertyValue(string propertyName)
        {
            return item.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, item, null);
        }

        private void SetPropertyValue(string propertyName, int value)
        {
            PropertyInfo property = item.GetType().GetProperty(propertyName);
            // Converts the integer to the property's own type: an enum property gets
            // Enum.ToObject, so 2 becomes that enum's member with value 2, and any other type gets
            // Convert.ChangeType.
            property.SetValue(item, property.PropertyType.IsEnum ? Enum.ToObject(property.PropertyType, value) : Convert.ChangeType(value, property.PropertyType));
        }
    }
}
