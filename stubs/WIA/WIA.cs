// Stand-in for WIA (beside the project's ICommonDialog): one flatbed scanner whose page is the image file named by VENTA_SCANNER_IMAGE.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace WIA
{
    /// <summary>
    /// Fakes WIA's scan path without any dialog: ShowSelectDevice gives a Device only when
    /// VENTA_SCANNER_IMAGE names an existing file, ShowSelectItems hands back that device's single
    /// Item, and ShowTransfer reads the file's bytes into an ImageFile.
    /// </summary>
    public class CommonDialog : ICommonDialog
    {
        /// <summary>No image set (or not found): no scanner, answered as a cancelled dialog (null).</summary>
        public Device ShowSelectDevice(WiaDeviceType DeviceType = WiaDeviceType.UnspecifiedDeviceType, bool AlwaysSelectDevice = false, bool CancelError = false)
        {
            string image = Environment.GetEnvironmentVariable("VENTA_SCANNER_IMAGE");
            // CancelError is ignored, so a missing scanner gives null even when it is true,
            // whereas WIA raises a COM error for a cancelled dialog.
            if (string.IsNullOrEmpty(image) || !File.Exists(image) || DeviceType > WiaDeviceType.ScannerDeviceType) return null;
            return new Device(Path.GetFullPath(image));
        }

        public Items ShowSelectItems(Device Device, WiaImageIntent Intent = WiaImageIntent.UnspecifiedIntent, WiaImageBias Bias = WiaImageBias.MaximizeQuality,
            bool SingleSelect = true, bool UseCommonUI = true, bool CancelError = false)
        {
            return Device == null ? null : Device.Items;
        }

        /// <summary>The page as the device gives it (FormatID is not converted).</summary>
        public object ShowTransfer(Item Item, string FormatID = "{00000000-0000-0000-0000-000000000000}", bool CancelError = false)
        {
            return Item == null ? null : Item.Transfer();
        }
    }

    public class Device
    {
        /// <summary>WIA_DPS_DOCUMENT_HANDLING_STATUS and _SELECT: no feeder, flatbed selected.</summary>
        private readonly Properties properties = new Properties(new Property(3087, 0u), new Property(3088, 2u));
        private readonly Items items;

        internal Device(string image)
        {
            items = new Items(new Item(image));
        }

        public Properties Properties { get { return properties; } }
        public Items Items { get { return items; } }
    }

    public class Items : IEnumerable
    {
        private readonly List<Item> items;

        internal Items(params Item[] items) { this.items = new List<Item>(items); }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Item
    {
        private readonly string image;

        internal Item(string image) { this.image = image; }

        internal ImageFile Transfer()
        {
            return new ImageFile(File.ReadAllBytes(image), Path.GetExtension(image).TrimStart('.').ToLowerInvariant());
        }
    }

    public class ImageFile
    {
        private readonly byte[] data;

        internal ImageFile(byte[] data, string extension)
        {
            this.data = data;
            FileExtension = extension;
        }

        /// <summary>Without the dot, e.g. "png".</summary>
        public string FileExtension { get; private set; }

        /// <summary>Fails when the file exists, as WIA's does.</summary>
        public void SaveFile(string Filename)
        {
            using (var file = new FileStream(Filename, FileMode.CreateNew, FileAccess.Write))
            {
                file.Write(data, 0, data.Length);
            }
        }
    }

    public class Properties : IEnumerable
    {
        private readonly List<Property> properties;

        internal Properties(params Property[] properties) { this.properties = new List<Property>(properties); }

        public IEnumerator GetEnumerator() { return properties.GetEnumerator(); }
    }

    public class Property
    {
        private readonly object value;

        internal Property(int id, object value)
        {
            PropertyID = id;
            this.value = value;
        }

        public int PropertyID { get; private set; }
        public object get_Value() { return value; }
    }
}
