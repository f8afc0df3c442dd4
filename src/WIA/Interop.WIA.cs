/*
 * Declares COM interop types for Windows Image Acquisition. ICommonDialog's calls take a caller
 * from picking a device, to picking items on it, to transferring an item. The Device returned by
 * ShowSelectDevice is the input to ShowSelectItems, and ShowTransfer takes a single Item. The
 * enums supply the device type, intent and bias arguments, each with defaults chosen on the
 * methods.
 */
namespace WIA
{


    /// <summary>
    /// The runtime binds calls to the native interface by member order. Reordering or inserting
    /// members changes which native method a call reaches.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("B4760F13-D9F3-4DF8-94B5-D225F86EE9A1")]
    
    public interface ICommonDialog
    {
        
        /// <summary>
        /// Every parameter has a default, so calling ShowSelectDevice() with no arguments asks for
        /// any device type and uses the defaults shown.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x00000003)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Device ShowSelectDevice([System.Runtime.InteropServices.InAttribute()] WiaDeviceType DeviceType=WiaDeviceType.UnspecifiedDeviceType, [System.Runtime.InteropServices.InAttribute()] bool AlwaysSelectDevice=false, [System.Runtime.InteropServices.InAttribute()] bool CancelError=false);
        
        [System.Runtime.InteropServices.DispIdAttribute(0x00000004)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        Items ShowSelectItems([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Device Device, [System.Runtime.InteropServices.InAttribute()] WiaImageIntent Intent=WiaImageIntent.UnspecifiedIntent, [System.Runtime.InteropServices.InAttribute()] WiaImageBias Bias=WiaImageBias.MaximizeQuality, [System.Runtime.InteropServices.InAttribute()] bool SingleSelect=true, [System.Runtime.InteropServices.InAttribute()] bool UseCommonUI=true, [System.Runtime.InteropServices.InAttribute()] bool CancelError=false);
        
        /// <summary>
        /// The result comes back as a VARIANT boxed in an object, so the caller must cast it to the
        /// expected type. FormatID is sent as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x00000007)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object ShowTransfer([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] Item Item, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FormatID="{00000000-0000-0000-0000-000000000000}", [System.Runtime.InteropServices.InAttribute()] bool CancelError=false);
    }


    [System.Runtime.InteropServices.TypeIdentifierAttribute("94a0e92d-43c0-494e-ac29-fd45948a5221", "WIA.WiaDeviceType")]
    [System.Runtime.InteropServices.GuidAttribute("E1FCB780-C848-4076-9637-7609156F47A2")]
    
    public enum WiaDeviceType
    {
        
        /// <summary>
        /// This value is zero, so it is both the enum's default and the default argument of
        /// ShowSelectDevice.
        /// </summary>
        UnspecifiedDeviceType = 0,
        
        ScannerDeviceType = 1,
        
        CameraDeviceType = 2,
        
        VideoDeviceType = 3,
    }


    [System.Runtime.InteropServices.TypeIdentifierAttribute("94a0e92d-43c0-494e-ac29-fd45948a5221", "WIA.WiaImageBias")]
    [System.Runtime.InteropServices.GuidAttribute("19E509B8-519E-48DE-90DC-D732144F7B9A")]
    
    public enum WiaImageBias
    {
        
        /// <summary>
        /// The two values are separate single bits and neither is 0, so default(WiaImageBias) has
        /// no name. ShowSelectItems avoids that value by defaulting to MaximizeQuality.
        /// </summary>
        MinimizeSize = 0x00010000,
        
        MaximizeQuality = 0x00020000,
    }


    [System.Runtime.InteropServices.TypeIdentifierAttribute("94a0e92d-43c0-494e-ac29-fd45948a5221", "WIA.WiaImageIntent")]
    [System.Runtime.InteropServices.GuidAttribute("6165F914-C665-442C-B90B-D73DE216BE77")]
    
    public enum WiaImageIntent
    {
        
        UnspecifiedIntent = 0,
        
        ColorIntent = 1,
        
        GrayscaleIntent = 2,
        
        /// <summary>
        /// No member has the value 3.
        /// </summary>
        TextIntent = 4,
    }
}
