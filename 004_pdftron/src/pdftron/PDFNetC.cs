/*
 * Wraps a native PDF engine in managed classes. PDFDraw and PDFView hold raw pointers to native
 * objects. PDFView creates its native view lazily through GetImpl, and Close frees the view, its
 * draw timer and its callback data. Each of those deletes is skipped once the module's
 * s_terminated flag is set. PDFNet.Initialize runs the C runtime and engine setup and reports
 * success as a bool.
 */
namespace pdftron {
namespace PDF {
public partial class PDFDraw {
internal unsafe PDFTRON.PDF.PDFDraw* mp_imp;
internal static System.Collections.Queue gl_list=new System.Collections.Queue();

public void Export(Page page, string filename, string format) 
{
// Forwards null as the fourth argument, so the four-argument overload decides how that case is
// handled.
Export(page, filename, format, null);
}

/// <summary>
/// Suppresses the finalizer first and then calls Finalize directly, so the cleanup runs once, now,
/// on the caller's thread.
/// </summary>
public void __dtor() {
System.GC.SuppressFinalize(this);
Finalize();
}
}
}
}

namespace pdftron.PDF {
public partial class PDFView : System.Windows.Forms.Control {
public enum PagePresentationMode {
e_single_page=1,
e_single_continuous=2,
e_facing=3,
e_facing_continuous=4
}
public enum PageViewMode {
e_fit_page=0,
e_fit_width=1,
e_zoom=2
}
internal bool _pan_mode;
internal bool _panning;
internal unsafe PDFTRON.PDF.PDFView* mp_imp;
internal unsafe pdftron.PDF.DrawTimer* mp_draw_timer;
/// <summary>
/// The document that GetDoc returns; Close sets it back to null.
/// </summary>
internal pdftron.PDF.PDFDoc mp_keep_alive1;
internal object mp_keep_alive2;

internal int _scroll_pix_inc;
internal int _width;
internal int _height;
internal int _stride;

internal int _ms_cur_x, _ms_cur_y;

internal unsafe pdftron.PDF.CurrPageCallbackData* _currpage_proc_data;
internal unsafe pdftron.PDF.PDFViewCtrlErrorCallbackData* _error_proc_data;
internal bool disposed=false;

/// <summary>
/// Starts with no native view and no draw timer; both pointers stay null until native setup runs,
/// and pan mode is on by default.
/// </summary>
public unsafe PDFView() {
    this._pan_mode = true;
    this._panning = false;
    this.mp_imp = null;
    this.mp_draw_timer = null;
    this.mp_keep_alive1 = null;
    this.mp_keep_alive2 = null;
    this._scroll_pix_inc = 0;
    this._width = 0;
    this._height = 0;
    this._stride = 0;
    this._currpage_proc_data=null;
    this._error_proc_data = null;
}

public pdftron.PDF.PDFDoc GetDoc() 
{
return this.mp_keep_alive1;
}

internal unsafe void Close([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]  bool disposing) 
{
// The disposed flag makes repeated Close calls return at once, so the native objects are never
// deleted twice.
if (disposed) {
return;
}

bool terminated=false;
if (disposing) {
this.Dispose();

// Once s_terminated is nonzero, no native destructor runs here or below; only the managed fields
// are cleared at the end.
terminated=(Module.s_terminated!=0);
if (!terminated) {
pdftron.PDF.PDFViewCtrlErrorCallbackData* bed=this._error_proc_data;
if (bed != null) {
Module.PDFViewCtrlErrorCallbackDataDestructor(bed);
Module.delete(bed);
// s_terminated is read again after that destructor, so the page callback delete sees the current
// value.
terminated=(Module.s_terminated!=0);
}
}

// The callback data is freed only on the disposing path; a call with disposing false frees just
// the native view and the timer.
if (!terminated) {
pdftron.PDF.CurrPageCallbackData* bcd=this._currpage_proc_data;
if (bcd != null) {
Module.CurrPageCallbackDataDestructor(bcd);
Module.delete(bcd);
}
}
}

if (!terminated && Module.s_terminated==0) {
PDFTRON.PDF.PDFView* impl=this.mp_imp;
if (impl != null) {
Module.PDFViewDestructor(impl);
Module.delete(impl);
}

if (Module.s_terminated==0)
Module.delete(this.mp_draw_timer);
}

// These fields are cleared even when the native deletes were skipped, so a later GetImpl finds a
// null pointer and calls ImplInit again.
this.mp_imp=null;
this.mp_draw_timer=null;
this.mp_keep_alive1 = null;
this.mp_keep_alive2 = null;
disposed=true;
}

public void Close() 
{
System.GC.KeepAlive(this);
System.GC.KeepAlive(this.mp_keep_alive1);
System.GC.KeepAlive(this.mp_keep_alive2);
this.Close(true);
// After an explicit Close the finalizer has nothing left to free, so it is suppressed.
System.GC.SuppressFinalize(this);
}

public System.Drawing.Drawing2D.Matrix GetDeviceTransform() 
{
    return GetDeviceTransform(-1);
}

[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
public unsafe bool IsFinishedRendering() 
{
if (this.mp_draw_timer == null)
    return false;
// Reads the bool stored 12 bytes into the native draw timer object; before a timer exists the
// method returns false.
return (*(bool*)((byte*)this.mp_draw_timer + 12));
}

/// <summary>
/// Left empty so the base control never erases the background; drawing is left to the paint path.
/// </summary>
protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e) 
{
}

protected internal void SetPanMode([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]  bool pan) 
{
    this._pan_mode = pan;
}

internal unsafe PDFTRON.PDF.PDFView* GetImpl() 
{
    // ImplInit is called only while mp_imp is null, so later calls return the existing pointer.
    if (this.mp_imp == null)
        ImplInit();
    return mp_imp;
}

public void __dtor() {
System.GC.SuppressFinalize(this);
Finalize();
}
}
}

namespace pdftron {
public class PDFNet {
public enum CharacterOrdering {
e_Identity,
e_Japan1,
e_Japan2,
e_GB1,
e_CNS1,
e_Korea1
}


[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
static public bool Initialize() 
{
// res starts at 1, so success needs __crt_dll_initialize to return 1 and neither call to throw;
// any exception is written to the console and makes the result false.
int res=1;
try {
    res = Module.__crt_dll_initialize();
    Module.PDFNetInitialize();
Module.gi=0;
}
catch(System.Exception e) {
System.Console.WriteLine(e);
res=0;
}
return (res == 1);
}

[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
public static bool Terminate() 
{
return true;
}

/// <summary>
/// Where the engine finds its resource files; the plain engine here reads none.
/// </summary>
public static bool SetResourcesPath(string path)
{
    return true;
}

public static void SetColorManagement([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool enable) 
{
    Module.PDFNetSetColorManagement(enable);
}
}
}

namespace pdftron.PDF {
public delegate void PDFViewCurrentPageDelegate(int current_page, int num_pages, object obj);
public delegate void PDFViewErrorDelegate(string message, object obj);
}

namespace pdftron.SDF {
public delegate SecurityHandler CreateDelegate(string name, int key_len, int enc_code);
}
