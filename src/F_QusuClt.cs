/*
 * Declares two COM interfaces through which managed code calls an external component. Neither has
 * managed bodies: the runtime forwards every call to the COM object the interface was cast from.
 * ICommon holds string settings, one integer setting, and the Start and Finish calls. IQusuActiveX
 * extends it with a font property and two more calls. Each member carries a DispId, so the same
 * members can also be reached late-bound through IDispatch.
 */
namespace F_QusuClt
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with this Guid means an instance comes only from casting a COM object that answers
    /// QueryInterface for this interface id; otherwise the cast throws InvalidCastException. FDual
    /// with FDispatchable marks it as callable both through its vtable and by DispId.
    /// </summary>
    [ComImport, Guid("6515E8C2-4B23-40C1-9AC7-C142D93DA490"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICommon
    {
        /// <summary>
        /// Strings cross as BSTR in both directions, and the setter's value is In only. No member
        /// sets PreserveSig, so a failure HRESULT from the component surfaces as an exception
        /// instead of a return code.
        /// </summary>
        [DispId(100)]
        string Host { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(100)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(100)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x65)]
        string Address { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x65)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x65)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x66)]
        string ConnectString { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x66)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x66)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x67)]
        string SysConnectString { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x67)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x67)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x68)]
        string UserName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x68)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x68)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// UserCode is the only numeric property: a plain 32-bit integer with no BSTR conversion.
        /// </summary>
        [DispId(0x69)]
        int UserCode { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x69)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x69)] [param: In] set; }

        [DispId(0x6a)]
        string UserChar { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6a)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6a)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x6b)]
        string DisplayName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6b)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6b)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x6c)]
        string CompanyCode { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6c)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6c)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x6d)]
        string CompanyName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6d)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6d)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// The boolean result arrives through the hidden retval slot. False is therefore a real
        /// answer from the component, while a failure HRESULT throws instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6f)]
        bool Start();
        [DispId(0x98), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Finish();

        /// <summary>
        /// DispId 0x99 comes after Finish's 0x98, so DispIds do not follow declaration order, and
        /// late-bound callers reach members by these numbers.
        /// </summary>
        [DispId(0x99)]
        string RepConnectString { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x99)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x99)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    /// <summary>
    /// IQusuActiveX has its own interface id, so casting to it needs the component to answer
    /// QueryInterface for this Guid as well, not only for ICommon's.
    /// </summary>
    [ComImport, Guid("13E84813-FBD3-4A74-920D-6CC1C3069FC9"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IQusuActiveX : ICommon
    {
        /// <summary>
        /// Start and Finish are redeclared with new but keep DispIds 0x6f and 0x98 from ICommon, so
        /// a late-bound call by either DispId reaches the same member through both interfaces.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6f)]
        new bool Start();
        [DispId(0x98), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void Finish();
        /// <summary>
        /// The three font accessors share one DispId. get_Font reads the font, let_Font passes it
        /// by value and set_Font passes it by reference, each as a stdole.IFontDisp interface
        /// pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(-512)]
        [return: MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IFontDisp")]
        stdole.IFontDisp get_Font();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(-512)]
        void let_Font([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IFontDisp")] stdole.IFontDisp Value);
        [DispId(-512), SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void set_Font([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IFontDisp")] ref stdole.IFontDisp Value);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1b)]
        bool SetupQUSU();
        /// <summary>
        /// MarshalAs Struct makes the result a VARIANT. The runtime turns it into a boxed managed
        /// value such as a number or string, or null for an empty variant, so callers must check
        /// its type before use.
        /// </summary>
        [DispId(0x1c), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object DoQUSU();
    }
}
