internal partial class Module1
{
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static int bo = 0;
    
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static b.Progress.State br = b.Progress.State.NotStarted;
    
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static bool bt = false;
    
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static b.Progress.State bw = b.Progress.State.NotStarted;
    
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static int bz = 0;
    
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static b.Progress.State cc = b.Progress.State.NotStarted;
    
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static b.Progress.State cf = b.Progress.State.NotStarted;
    
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static uint __exit_list_size_app_domain;
    
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static unsafe void* cu;
    
    [System.Runtime.CompilerServices.FixedAddressValueTypeAttribute()]
    internal static int cv = 0;
    
    [System.Security.SecurityCriticalAttribute()]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.InteropServices.DllImportAttribute("KERNEL32.dll", EntryPoint="DecodePointer")]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern unsafe void* DecodePointer(void* Ptr);
    
    [System.Security.SecurityCriticalAttribute()]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.InteropServices.DllImportAttribute("MSVCR100.dll", EntryPoint="_encoded_null", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern unsafe void* _encoded_null();
    
    [System.Security.SecurityCriticalAttribute()]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.InteropServices.DllImportAttribute("KERNEL32.dll", EntryPoint="EncodePointer")]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern unsafe void* EncodePointer(void* Ptr);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void snes_cpu_callstack_get(uint p0, StackInfo* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint snes_cpu_callstack_size();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe Gens.CallInformation* fl(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint fm();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void fn(Render2D* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint fo(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe int fp(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe int fq(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void fr(Render2D* p0, float p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe float fs(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ft(Render2D* p0, float p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe float fu(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void fv(Render2D* p0, float p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe float fw(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe bool fx(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void fy(Render2D* p0, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int __CxxQueryExceptionSize();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe HINSTANCE__* LoadLibraryA(sbyte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void fz(Render2D* p0, int p1, int p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe int FreeLibrary(HINSTANCE__* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void snes_cpu_step_out();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void snes_cpu_step_over();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void snes_cpu_step_in();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ga();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void gb();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void gc();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void gd();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ge();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void gf();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint snes_debug_cpu_diasm_opcode_length(byte p0, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool p1, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* snes_debug_cpu_diasm_opcode(sbyte* p0, uint p1, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool p2, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool p3, byte p4, byte p5, byte p6, byte p7);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gg(uint p0, sbyte* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gh(uint p0, sbyte* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint gi(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint gj(ushort p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gk(ushort p0, sbyte* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* @new(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void delete(void* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe Render2D* gl(Render2D* p0, Render2D.RenderTypes p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gm(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gn(Render2D* p0, Render2D.QuadRenderModes p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void go(Render2D* p0, Render2D.AspectRatio p1, Render2D.ResizeTypes p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gp(Render2D* p0, Render2D.HAlign p1, Render2D.VAlign p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gq(Render2D* p0, sbyte* p1, uint p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gr(Render2D* p0, HWND__* p1, int p2, int p3, Render2D.AspectRatio p4, Render2D.ResizeTypes p5, Render2D.HAlign p6, Render2D.VAlign p7);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gr(Render2D* p0, HWND__* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gs(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gt(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gu(Render2D* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint* gv(Render2D* p0, uint* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gw(Render2D* p0, int p1, int p2, int* p3, int* p4);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gx(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gy(Render2D* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe InputReader* ha(InputReader* p0, HWND__* p1, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hb(InputReader* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hc(InputReader* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe InputTypes_e hd(InputReader* p0, HRAWINPUT__* p1, int* p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint he(InputReader* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint hf(InputReader* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint hg(InputReader* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint hh(InputReader* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe float hi(InputReader* p0, uint p1, uint p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe InputReader.Keyboard* hj(InputReader* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe InputReader.Mouse* hk(InputReader* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe int fclose(_iobuf* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void omp_destroy_lock(void** p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hl(uint p0, sbyte* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hm(uint* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* hn(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* ho(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hp(uint* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void hq(uint p0, Gens.MapTypes_e p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe byte* hr();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint hs(sbyte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint ht();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern Gens.MapTypes_e hu(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint hv();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint hw();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* hx(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hy(uint p0, sbyte* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint fwrite(void* p0, uint p1, uint p2, _iobuf* p3);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void omp_init_lock(void** p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint fread(void* p0, uint p1, uint p2, _iobuf* p3);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe int fopen_s(_iobuf** p0, sbyte* p1, sbyte* p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void omp_unset_lock(void** p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void omp_set_lock(void** p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void hz(ushort p0, Gens.MapTypes_e p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern Gens.MapTypes_e ia(ushort p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ib(byte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ic(byte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ie(byte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ig(byte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ih(byte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ii();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ij();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ik();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern bool il();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void io();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ip(HWND__* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe bool iq(HWND__* p0, HWND__* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern bool ir();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void iu();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void iv();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void iw();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe bool ix(sbyte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void iy(uint p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern byte ja(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void jb(uint p0, byte p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void jc(uint p0, byte p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern byte jd(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern byte je(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void jf(uint p0, byte p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void jg(uint p0, byte p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void jh(uint p0, byte p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern byte ji(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern byte jj(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint jk();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe bool jl(byte* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe bool jm(byte* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* jn(Gens.PathTypes_e p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void jo(Gens.PathTypes_e p0, sbyte* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe Gens.SourceFile* jp(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint jq(sbyte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint jr(sbyte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void js();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint jt();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ju();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void jv();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void jw();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe bool jx(uint p0, uint* p1, uint* p2, uint* p3);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe int DirectSoundCreate(_GUID* p0, IDirectSound** p1, IUnknown* p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int snes_debug_read(uint p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void snes_debug_ppu_get_regs(PPURegs* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void jy(Gens.VDPProperties* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* snes_debug_cpu_get_bus_map_name(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern byte snes_debug_cpu_get_map(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void snes_debug_cpu_set_label(uint p0, sbyte* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* snes_debug_cpu_get_label(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint snes_debug_cpu_find_label(sbyte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint snes_debug_cpu_get_label_count();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void snes_debug_cpu_set_map(uint p0, byte p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void snes_debug_cpu_get_label_position(uint* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe byte* snes_debug_get_rom(uint* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void jz(Gens.Registers68K* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ka(Gens.Registers68K* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void snes_debug_set_cpu_register(CPURegister* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void snes_debug_get_cpu_register(CPURegister* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void kb(Gens.RegistersZ80* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void kc(Gens.RegistersZ80* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void snes_debug_set_breakmap(uint p0, byte* p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void snes_cpu_play();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe void snes_set_cartridge_basename(sbyte* p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void snes_term();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe byte* snes_get_memory_data(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void snes_init();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint snes_get_memory_size(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe bool snes_load_cartridge_normal(sbyte* p0, byte* p1, uint p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern bool snes_cpu_is_need_break();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void snes_run();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void snes_cpu_pause();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void snes_power();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void snes_set_controller_port_device([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern bool snes_debug_write(uint p0, uint p1, uint p2);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe bool snes_unserialize(byte* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe bool snes_serialize(byte* p0, uint p1);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint snes_serialize_size();
    
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute((System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig))]
    internal static extern unsafe void* _getFiberPtrId();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void _amsg_exit(int p0);
    
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute((System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig))]
    internal static extern void __security_init_cookie();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void Sleep(uint p0);
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void _cexit();
    
    [System.Runtime.InteropServices.DllImportAttribute("", EntryPoint="", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
    
    /// <summary>
    /// Raises a break and then a run on the CPU at index 1 of the Megadrive emulator, if that
    /// emulator is registered. Unlike cx, this does not check the CPU for null.
    /// </summary>
    internal static void cw() {
        Marmelade.Core.EmulatorMgr emulator = Marmelade.Core.ConsoleMgr.GetEmulator("Megadrive", "Gens KMod");
        if (emulator != null)
        {
            Marmelade.Core.CPUMgr cpu = emulator.GetCPU()[1];
            emulator.raise_OnBreak(cpu);
            Marmelade.Core.ConsoleMgr.CallGlobalBreak(cpu);
            emulator.raise_OnRun(cpu);
        }
    }
    
    /// <summary>
    /// Does the same for CPU 0, and does nothing when that CPU slot is null.
    /// </summary>
    internal static void cx() {
        Marmelade.Core.EmulatorMgr emulator = Marmelade.Core.ConsoleMgr.GetEmulator("Megadrive", "Gens KMod");
        if (emulator != null)
        {
            Marmelade.Core.CPUMgr cpu = emulator.GetCPU()[0];
            if (cpu != null)
            {
                emulator.raise_OnBreak(cpu);
                Marmelade.Core.ConsoleMgr.CallGlobalBreak(cpu);
                emulator.raise_OnRun(cpu);
            }
        }
    }
    
    /// <summary>
    /// Any nonzero port maps to port index 1, and the result is 1 only when the input value is
    /// exactly 1.
    /// </summary>
    internal static uint MDInputState(uint port, uint device, uint index, uint id) {
        Marmelade.Core.InputMgr input = Marmelade.Core.ConsoleMgr.Consoles[1].GetInputMgr();
        int portIndex = port == 0u ? 0 : 1;
        if (device == 1u)
        {
            if (input.GetInputOnPort(portIndex, (int)id) == 1f)
            {
                return 1u;
            }
        }
        else if (device == 2u)
        {
            // For device 2, each index covers a block of 12 inputs. For example, index 1 with id 3
            // reads input 15.
            if (input.GetInputOnPort(portIndex, (int)index * 12 + (int)id) == 1f)
            {
                return 1u;
            }
        }
        return 0u;
    }
    
    internal static void cy(uint _uiCPUIndex) {
        if (Marmelade.Core.ConsoleMgr.RunningEmulator != null)
        {
            Marmelade.Core.EmulatorMgr emulator = Marmelade.Core.ConsoleMgr.RunningEmulator;
            // The CPU index is not range-checked here, so it must be valid for the running
            // emulator.
            Marmelade.Core.CPUMgr cpu = emulator.GetCPU()[(int)_uiCPUIndex];
            emulator.raise_OnBreak(cpu);
            Marmelade.Core.ConsoleMgr.CallGlobalBreak(cpu);
            emulator.raise_OnRun(cpu);
        }
    }
    
    /// <summary>
    /// Writes one value per input of the device on the given port into _pfInputValues, which must
    /// hold at least that many floats, and returns the device id. The device id returned by
    /// GetDeviceOnPort is also passed to GetDeviceInputCount.
    /// </summary>
    internal static unsafe uint de(uint _uiPort, uint* _uiInputCount, float* _pfInputValues) {
        Marmelade.Core.InputMgr input = Marmelade.Core.ConsoleMgr.Consoles[(int)al].GetInputMgr();
        uint device = (uint)input.GetDeviceOnPort((int)_uiPort);
        uint inputCount = (uint)input.GetDeviceInputCount((int)device);
        *_uiInputCount = inputCount;
        for (uint inputIndex = 0u; inputIndex < inputCount; inputIndex++)
        {
            _pfInputValues[inputIndex] = input.GetInputOnPort((int)_uiPort, (int)inputIndex);
        }
        return device;
    }
    
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SNESSetEnvironment(uint cmd, void* data) {
        // Always returns false, for every command.
        return false;
    }
    
    internal static void SNESAudioSample(ushort _uiLeft, ushort _uiRight) {
    }
    
    /// <summary>
    /// The flag makes this run only once. It records the index of the bSNES emulator in the console
    /// list. If no console matches, guiSNESIndex keeps its current value.
    /// </summary>
    internal static unsafe void SNESInputInit(HWND__* _hWnd) {
        if (!gSNESInputInit)
        {
            gSNESInputInit = true;
            Marmelade.Core.EmulatorMgr emulator = Marmelade.Core.ConsoleMgr.GetEmulator("SNES", "bSNES");
            for (int consoleIndex = 0; consoleIndex < Marmelade.Core.ConsoleMgr.Consoles.Length; consoleIndex++)
            {
                if ((object)Marmelade.Core.ConsoleMgr.Consoles[consoleIndex] == (object)emulator)
                {
                    guiSNESIndex = (uint)consoleIndex;
                    break;
                }
            }
        }
    }
    
    internal static void SNESInputUnInit() {
        if (gSNESInputInit)
        {
            gSNESInputInit = false;
        }
    }
    
    internal static void SNESInputPoll() {
    }
    
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool dh() {
        // A reason of uint.MaxValue means no DllMain reason was recorded, which counts as true.
        // Otherwise the result is true when __native_vcclrit_reason is set, or when the DllMain
        // reason is neither 0 nor 1.
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }
    
    internal static void di(System.Exception innerException, System.Exception nestedException) {
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }
    
    internal static void dj(string errorMessage) {
        throw new b.ModuleLoadException(errorMessage);
    }
    
    internal static void dj(string errorMessage, System.Exception innerException) {
        throw new b.ModuleLoadException(errorMessage, innerException);
    }
    
    internal static void dk(System.EventHandler handler) {
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }
    
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe System.Guid dl(_GUID* guid) {
        // Rebuilds a System.Guid from the native GUID layout: a 4-byte field, two 2-byte fields,
        // then 8 single bytes at offsets 8 to 15.
        System.Guid result = new System.Guid((uint)(*(int*)guid), *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
        return result;
    }
    
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe int dp(void* cookie) {
        // The cookie is not used, and the result is always 0.
        System.GC.KeepAlive((object)int.MaxValue);
        return 0;
    }
    
    [System.Security.SecuritySafeCriticalAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ds() {
        // Returns true when the first check holds and ch is not set, or when the second check
        // holds, cj is not set, and native startup has not begun.
        return (dq() && !ch) || (dr() && !cj && __native_startup_state == __enative_startup_state.__uninitialized);
    }
    
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool dt() {
        return ci;
    }
    
    internal static void dv() {
        bz = 0;
    }
    
    internal static void dw() {
        bo = 0;
    }
    
    internal static void dx() {
        bt = false;
    }
    
    internal static void dy() {
        cc = b.Progress.State.NotStarted;
    }
    
    internal static void dz() {
        bw = b.Progress.State.NotStarted;
    }
    
    internal static void ea() {
        cf = b.Progress.State.NotStarted;
    }
    
    internal static void eb() {
        br = b.Progress.State.NotStarted;
    }
    
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void ed(b.LanguageSupport* languageSupport) {
        // Sets the failure message before du runs, so an error there is reported with this text.
        et((v*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        du();
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void eh(b.LanguageSupport* languageSupport) {
        et((v*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        // Sets the message before registering the unload handler em.
        dk(new System.EventHandler(em));
    }
    
    [System.Security.SecurityCriticalAttribute()]
    internal static void ej() {
        _app_exit_callback();
    }
    
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe int ek(void* cookie) {
        // Runs the exit callbacks before clearing the flags. Native C runtime teardown happens
        // only if cn shows that this module started it, and the startup state is then reset so
        // that a later load can start again.
        _exit_callback();
        ch = false;
        if (cn)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            cn = false;
        }
        cj = false;
        return 0;
    }
    
    [System.Security.SecurityCriticalAttribute()]
    [System.Runtime.ConstrainedExecution.PrePrepareMethodAttribute()]
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void em(object source, System.EventArgs arguments) {
        // bz must be nonzero, and the exchange on bo lets only the first caller past, so teardown
        // runs once per domain even if several unload events fire.
        if (bz != 0 && System.Threading.Interlocked.Exchange(ref bo, 1) == 0)
        {
            // ck counts the domains using the module. Only the domain that brings it to zero runs
            // the process-wide teardown el, and it does so after the domain teardown ej.
            bool lastUser = System.Threading.Interlocked.Decrement(ref ck) == 0;
            ej();
            if (lastUser)
            {
                el();
            }
        }
    }
    
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe void en(b.LanguageSupport* languageSupport, System.Exception innerException) {
        try
        {
            bool lastUser = System.Threading.Interlocked.Decrement(ref ck) == 0;
            ej();
            if (lastUser)
            {
                el();
            }
        }
        catch (System.Exception nestedException)
        {
            di(innerException, nestedException);
        }
        catch
        {
            di(innerException, null);
        }
    }
    
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe b.LanguageSupport* eo(b.LanguageSupport* languageSupport) {
        er((v*)languageSupport);
        return languageSupport;
    }
    
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void ep(b.LanguageSupport* languageSupport) {
        es((v*)languageSupport);
    }
    
    [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe void eq(b.LanguageSupport* languageSupport) {
        bool initialized = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            et((v*)languageSupport, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The ck increment and the flag sit in an empty-try finally, which the runtime will
            // not interrupt. This keeps ck and initialized in step, so a catch handler never rolls
            // back a count that was not taken.
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref ck);
                initialized = true;
            }
            ei(languageSupport);
        }
        catch (System.Exception exception)
        {
            // Rollback runs only if ck was actually incremented. Otherwise the count would drop
            // below the number of live users.
            if (initialized)
            {
                en(languageSupport, exception);
            }
            // The exception raised carries the message of the stage that was running.
            dj(eu((v*)languageSupport), exception);
        }
        catch
        {
            if (initialized)
            {
                en(languageSupport, null);
            }
            dj(eu((v*)languageSupport), (System.Exception)null);
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe v* er(v* handleSlot) {
        System.IntPtr handle = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(int*)handleSlot = (int)handle.ToPointer();
        return handleSlot;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void es(v* handleSlot) {
        System.IntPtr handlePointer = new System.IntPtr(*(int*)handleSlot);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePointer;
        handle.Free();
        *(int*)handleSlot = 0;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe v* et(v* handleSlot, string message) {
        System.IntPtr handlePointer = new System.IntPtr(*(int*)handleSlot);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePointer;
        handle.Target = (object)message;
        return handleSlot;
    }
    
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe string eu(v* handleSlot) {
        System.IntPtr handlePointer = new System.IntPtr(*(int*)handleSlot);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePointer;
        return (string)handle.Target;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe System.ValueType ev() {
        if (cu != null)
        {
            System.IntPtr handlePointer = new System.IntPtr(cu);
            return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(handlePointer);
        }
        return null;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void ew(object value) {
        cu = null;
        ex(value);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecuritySafeCriticalAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool fa() {
        return ey() != null;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static void fb() {
        // Creates the lock object on first use and restarts the count from zero. After that, every
        // call adds one reference.
        if (!fa())
        {
            ew(new object());
            cv = 0;
        }
        cv = cv + 1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static void fc() {
        // Releasing the last reference calls ez.
        cv = cv - 1;
        if (cv == 0)
        {
            ez();
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static void fd() {
        System.Threading.Monitor.Enter(ey());
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static void fe() {
        System.Threading.Monitor.Exit(ey());
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ff() {
        // Takes the lock only if the lock object exists and reports whether it did. The caller
        // must call fg only when this returned true.
        bool locked = false;
        if (fa())
        {
            fd();
            locked = true;
        }
        return locked;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool fg() {
        bool unlocked = false;
        if (fa())
        {
            fe();
            unlocked = true;
        }
        return unlocked;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool fh() {
        // Adds a reference, creating the lock object if needed, and reports whether the object now
        // exists.
        fb();
        return fa();
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static void fi() {
        fc();
    }
    
    /// <summary>
    /// Appends func to an encoded exit list and returns 0, or -1 when func is null, the lock cannot
    /// be taken, or memory runs out. The begin and end pointers are stored encoded and are decoded
    /// here, then re-encoded on every change.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e) {
        delegate*<void> registered = null;
        if (func == null)
        {
            return -1;
        }
        if (ff())
        {
            try
            {
                try
                {
                    delegate*<void>* begin = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitbegin_e);
                    delegate*<void>* end = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitend_e);
                    int usedBytes = (int)((nint)end - (nint)begin);
                    // Growth is needed only when the list is full. When the capacity is zero,
                    // capacity minus one wraps to a large unsigned value, so that case never
                    // grows. For example, a capacity of 32 with 124 used bytes gives 31 < 31,
                    // which is false, so there is still room. With 128 used bytes it gives 31 <
                    // 32, so the list grows.
                    if ((uint)(*(int*)__pexit_list_size - 1) < (uint)(usedBytes >>> 2))
                    {
                        try
                        {
                            // The block at least doubles, but by no more than 2048 bytes at a
                            // time. For example, 32 entries (128 bytes) become 256 bytes, and 1024
                            // entries (4096 bytes) become 6144 bytes.
                            uint currentBytes = (uint)(*(int*)__pexit_list_size * 4);
                            uint growBytes = currentBytes < 2048u ? currentBytes : 2048u;
                            System.IntPtr newSize = new System.IntPtr((int)(currentBytes + growBytes));
                            System.IntPtr oldBlock = new System.IntPtr((void*)begin);
                            System.IntPtr newBlock = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(oldBlock, newSize);
                            // The end pointer is rebuilt from the saved byte offset, because
                            // ReAllocHGlobal may move the block.
                            end = (delegate*<void>*)((nint)newBlock.ToPointer() + usedBytes);
                            begin = (delegate*<void>*)newBlock.ToPointer();
                            uint oldCount = (uint)(*(int*)__pexit_list_size);
                            // The capacity in entries grows by the same amount as the bytes: at
                            // most 512 entries, or double the current count. This keeps the count
                            // equal to the block size divided by 4.
                            uint growCount = 512u < oldCount ? 512u : oldCount;
                            *(int*)__pexit_list_size = (int)(oldCount + growCount);
                        }
                        catch (System.OutOfMemoryException)
                        {
                            // When the larger growth fails, this fallback tries a small step of
                            // only two extra entries, 8 bytes.
                            System.IntPtr newSize = new System.IntPtr(*(int*)__pexit_list_size * 4 + 8);
                            System.IntPtr oldBlock = new System.IntPtr((void*)begin);
                            System.IntPtr newBlock = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(oldBlock, newSize);
                            // The end pointer keeps its old offset from begin after the block
                            // moves.
                            end = (delegate*<void>*)((nint)newBlock.ToPointer() - (nint)begin + (nint)end);
                            begin = (delegate*<void>*)newBlock.ToPointer();
                            *(int*)__pexit_list_size = *(int*)__pexit_list_size + 4;
                        }
                    }
                    *(int*)end = (int)(void*)func;
                    // Each entry is a 32-bit pointer, so entries are 4 bytes apart.
                    end = (delegate*<void>*)((nint)end + 4);
                    registered = func;
                    *(int*)__ponexitbegin_e = (int)EncodePointer((void*)begin);
                    *(int*)__ponexitend_e = (int)EncodePointer((void*)end);
                }
                catch (System.OutOfMemoryException)
                {
                }
            }
            finally
            {
                // The lock is released in finally so that an out-of-memory failure inside cannot
                // leave it held.
                fg();
            }
            // registered is set only after the entry is written and both pointers are stored
            // again, so a non-null value means the append fully succeeded.
            if (registered != null)
            {
                return 0;
            }
        }
        return -1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe int _initatexit_m() {
        int result = 0;
        if (fh())
        {
            System.IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            cs = (delegate*<void>*)EncodePointer(block.ToPointer());
            ct = cs;
            cr = 32u;
            result = 1;
        }
        return result;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe int _initatexit_app_domain() {
        if (fh())
        {
            System.IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(block.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static System.ModuleHandle fj() {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe delegate*<void*> fk(delegate*<void*> methodToken) {
        System.ModuleHandle module = fj();
        // The incoming value is a metadata method token. It is resolved in this module and turned
        // into a callable function pointer.
        System.RuntimeMethodHandle method = module.ResolveMethodHandle((int)(void*)methodToken);
        System.IntPtr functionPointer = method.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
