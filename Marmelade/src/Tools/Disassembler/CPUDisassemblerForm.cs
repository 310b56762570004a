/*
 * Docked disassembly view for one emulated CPU that lays the bus address space out as text rows,
 * paints them, and lets the user step, toggle breakpoints, select ranges and annotate addresses in
 * a memory map. Every screen position is a pair of an item address and a row inside that item. An
 * item spans its source lines, its comment lines, an optional label row and a final instruction or
 * data row. Bytes mapped as SubCode are skipped as part of the item before them. MoveLineUp,
 * MoveLineDown and GetLineCountByPos walk this pair for keys, the wheel, the mouse and painting
 * alike. Painting stores a tag on each printed word, and mouse moves read those tags to choose the
 * tooltip, the pointer and the target of a later click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Marmelade.Core;
using Marmelade.Tools.Breakpoints;
using Marmelade.Tools.Disassembler.Dialog;
using Marmelade.Tools.Disassembler.ToolTip;
using Marmelade.Util;
using WeifenLuo.WinFormsUI.Docking;
using System.IO;
using Marmelade.Properties;
using System.Collections.Generic;
using System.Text;
using Point=System.Drawing.Point;

namespace Marmelade.Tools.Disassembler
{
/// <summary>
/// Reacts to break and run events from the emulator console to place or clear the debug cursor, and
/// saves its map file when the main window is about to quit.
/// </summary>
public class CPUDisassemblerForm : ToolForm
{
    /// <summary>
    /// Screen row range [uiStartLine, uiEndLine) drawn with the source-code background.
    /// </summary>
    private class LineColor
    {
        public UInt32 uiStartLine;
        public UInt32 uiEndLine;
        public LineColor(UInt32 _uiStartLine, UInt32 _uiEndLine)
        {
            uiStartLine = _uiStartLine;
            uiEndLine = _uiEndLine;
        }
    }

    #region Designer fields
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripButton toolStripShowStatement;
    private RenderPanel panelASM;
    private System.Windows.Forms.ContextMenuStrip contextMenuASM;
    private System.Windows.Forms.ToolStripMenuItem commentToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem gotoToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem mapAsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem codeToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem byteToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem wordToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem longToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem aSCIIStringToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem unknownToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem viewInHexEditorToolStripMenuItem;
    private System.Windows.Forms.ToolStripButton toolStripStepIn;
    private System.Windows.Forms.ToolStripButton toolStripStepOver;
    private System.Windows.Forms.ToolStripButton toolStripStepOut;
    private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
    private System.Windows.Forms.ToolStripButton toolStripButtonToggleCode;
    private System.Windows.Forms.ToolStripMenuItem dumpToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton saveMapButton;
    private System.Windows.Forms.ToolStripButton openMapButton;
    private System.Windows.Forms.ToolStripButton clearMapButton;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripMenuItem flagAsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
    #endregion

    /// <summary>
    /// Icons drawn over the text backgrounds: the current-statement arrow and the enabled and
    /// disabled breakpoint markers, each centered vertically in its row.
    /// </summary>
    private Bitmap mBmpCursor;
    private Bitmap mBmpEnableBreak;
    private Bitmap mBmpDisableBreak;
    /// <summary>
    /// The CPU, its bus, the bus's memory map and the disassembler are fetched once in the
    /// constructor; the map holds the per-address type, flags, labels and comments that drive the
    /// row layout.
    /// </summary>
    private CPUMgr mCPU;
    private Core.Memory mBus;
    private MemoryMap mMap;
    private Diassembler mDisasm;
    /// <summary>
    /// May be null; every use checks it together with mShowSrc before asking for a source region.
    /// </summary>
    private SourceMgr mSrc;
    /// <summary>
    /// Collects the text, colors and tags printed during one paint, then renders backgrounds and
    /// text; its tags are looked up later by mouse position.
    /// </summary>
    private TextDrawer mText=new TextDrawer();
    /// <summary>
    /// mBrush fills the selection band, mBrushBackColor the rows that show source code.
    /// </summary>
    private Brush mBrush=new SolidBrush(Color.LightGray);
    private Brush mBrushBackColor=new SolidBrush(Color.FromArgb(128,128,128));
    /// <summary>
    /// UInt32.MaxValue means no debug cursor; it is set on run and replaced by the running address
    /// on break.
    /// </summary>
    private UInt32 muiDebugCursorPos=UInt32.MaxValue;
    /// <summary>
    /// Top visible row, as an item address plus the row inside that item.
    /// </summary>
    private UInt32 muiViewPos;
    private UInt32 muiViewLine;
    /// <summary>
    /// Selection anchor; keys, plain clicks, goto and label jumps move it.
    /// </summary>
    private UInt32 muiSelectedPos;
    private UInt32 muiSelectedLine;
    /// <summary>
    /// Selection end; shift-click and dragging move it, and it collapses onto the anchor after any
    /// key without Shift and after a plain click. It may lie before the anchor.
    /// </summary>
    private UInt32 muiSelectedEndPos;
    private UInt32 muiSelectedEndLine;
    private GotoDiag mGoto=new GotoDiag();
    private CommentDiag mComment=new CommentDiag();
    private LabelDiag mLabel=new LabelDiag();
    private FindDiag mFind = new FindDiag();
    private HexToolTip mToolTip=new HexToolTip();
    /// <summary>
    /// Hex digits printed for each address, recomputed in the constructor from the highest bus
    /// address.
    /// </summary>
    private UInt32 muiAddrDigitCount=6;
    /// <summary>
    /// Tag and word under the mouse from the last move, read by panelASM_Click.
    /// </summary>
    private ToolTipTypeTag mCurrentTag= ToolTipTypeTag.ToolTip_None;
    private string mCurrentWord;
    /// <summary>
    /// When false, source rows are left out of every item's row count as well as out of the
    /// painting.
    /// </summary>
    private bool mShowSrc=true;

    /// <summary>
    /// Source-row bands of the current paint, cleared at the start of each paint.
    /// </summary>
    private List<LineColor> mLinesColor=new List<LineColor>(30);

    /// <summary>
    /// One menu item per map flag, where item i toggles bit 1&lt;&lt;i; stays null when the map
    /// defines no flags.
    /// </summary>
    private ToolStripMenuItem[] mFlagMenuItem = null;

    #region Class CommandInfo
    /// <summary>
    /// Handler for one formatted-text command; it receives the command split on its separator,
    /// keyword first.
    /// </summary>
    public delegate void CallbackCommand(string[] _sParams);
    /// <summary>
    /// Command run by PrintFormatedOpcode when the keyword equals the trimmed, uppercased first
    /// field and the field count equals ParamCount.
    /// </summary>
    class CommandInfo
    {
        public CommandInfo(string _sKeyword, int _iParamCount, CallbackCommand _Execute)
        {
            Keyword = _sKeyword;
            ParamCount = _iParamCount;
            Execute = _Execute;
        }
        public string Keyword;
        public int ParamCount;
        public CallbackCommand Execute;
    }
    #endregion

    /// <summary>
    /// Built on first use by PrintFormatedOpcode.
    /// </summary>
    private CommandInfo[] mOpcodeCommands=null;
    #region Class PrintTagText
    /// <summary>
    /// One colored, tagged piece of an operand, built first so that label substitutions and plain
    /// text can then be printed in order.
    /// </summary>
    class PrintTagText
    {
        public PrintTagText(object _Tag, string _sText, Color _TextColor, Color _BackColor)
        {
            Tag = _Tag;
            Text = _sText;
            TextColor = _TextColor;
            BackColor = _BackColor;
        }
        public object Tag;
        public string Text;
        public Color TextColor;
        public Color BackColor;
    }
    #endregion


    /// <summary>
    /// Tag stored on a register word; panelASM_MouseMove shows that register's name and value while
    /// the emulator is stopped.
    /// </summary>
    private struct RegisterIndex
    {
        public UInt32 uiRegIndex;
    }

    /// <summary>
    /// Tag stored on a memory operand: the start address, the byte count and the endian flag passed
    /// to the hex tooltip. Moving over it also arms the hex-view link.
    /// </summary>
    private struct AddrRegion
    {
        public UInt32 uiAddr;
        public UInt32 uiSize;
        public bool bEndian;
    }
    
    /// <summary>
    /// Tag carrying the address of a link operand that has no label.
    /// </summary>
    private struct LinkToPos
    {
        public UInt32 uiLinkToPos;
    }

    /// <summary>
    /// Set by mouse move while the pointer is over a memory region, so that a click opens that
    /// region in the hex editor.
    /// </summary>
    private bool mbLinkViewHex = false;

    /// <summary>
    /// Wires the form to one CPU: fetches its bus, map and disassembler, hooks panel input,
    /// breakpoint changes, emulator break and run and the quit event, then loads the per-ROM map
    /// file if it exists.
    /// </summary>
    public CPUDisassemblerForm(MainForm _ParentWindow, ToolStripMenuItem _StripMenu, CPUMgr _Cpu)
    : base(_ParentWindow, _StripMenu)
    {
        InitializeComponent();
        mCPU = _Cpu;
        mBus=mCPU.GetBusMem();
        mMap=mBus.GetMap();
        mDisasm=mCPU.GetDiasm();
        mFind.DiasmForm = this;
        mGoto.CPU = _Cpu;
        mSrc = Emulator.Console.GetSourceMgr();
        mToolTip.Mem=mBus;
        mToolTip.LineToView=3;
        mToolTip.ByteByLine=8;
        this.DockHandler.GetPersistStringCallback+=new GetPersistStringCallback(this.SaveLayoutInfo);
        panelASM.KeyDown += new KeyEventHandler(panelASM_OnKeyDown);
        panelASM.MouseDown += new MouseEventHandler(panelASM_MouseDown);
        panelASM.MouseMove += new MouseEventHandler(panelASM_MouseMoveSelect);
        panelASM.MouseUp += new MouseEventHandler(panelASM_MouseUp);
        panelASM.MouseWheel += new MouseEventHandler(panelASM_OnMouseWheel);
        if (mParentControl.GetBreakpoints() != null)
            mParentControl.GetBreakpoints().OnBreakpointsChange += new Marmelade.Tools.Breakpoints.EventBreakpointsChange(OnBreakChange);
        mBmpCursor = new Bitmap(Resources.ShowStatement);
        mBmpEnableBreak = new Bitmap(Resources.Breakpoint);
        mBmpDisableBreak = new Bitmap(Resources.Disable_Breakpoint);
        // The digit count comes from the highest valid bus address, which is the bus size minus
        // one.
        muiAddrDigitCount = (UInt32)MathUtil.GetHexDigitCount(mBus.GetSize() - 1);
        this.Text=_Cpu.GetName();
        Emulator.Console.OnBreak+=new EmulatorMgr.OnBreakDelegate(CPUOnBreak);
        Emulator.Console.OnRun+=new EmulatorMgr.OnRunDelegate(CPUOnRun);
        mParentControl.OnBeforeQuit+=new MainForm.EmulatorQuit(Quit);
        // The path is the ROM folder, a backslash, the ROM name, a dash, the CPU name and .map;
        // Quit saves to the same path.
        if (System.IO.File.Exists(Emulator.ROMFolder + "\\" + Emulator.ROMName + "-" + mCPU.GetName() + ".map"))
            mMap.Load(Emulator.ROMFolder + "\\" + Emulator.ROMName + "-" + mCPU.GetName() + ".map", false);
        // After the map, which may bring the source files.
        toolStripButtonToggleCode.Visible = (mSrc!=null) && (mSrc.GetFileCount()!=0);
        // Replaces the designer's placeholder entry with one item per map flag, named flag0, flag1
        // and so on, all sharing one click handler that looks up its own index.
        if (mMap.GetFlagCount()>0)
        {
            flagAsToolStripMenuItem.Visible = true;
            flagAsToolStripMenuItem.Enabled = true;
            flagAsToolStripMenuItem.DropDownItems.Clear();
            UInt32 iFlagCount = mMap.GetFlagCount();
            mFlagMenuItem = new ToolStripMenuItem[iFlagCount];
            for(UInt32 flagIdx = 0 ; flagIdx < iFlagCount ; ++flagIdx)
            {
                this.mFlagMenuItem[flagIdx] = new System.Windows.Forms.ToolStripMenuItem();
                this.mFlagMenuItem[flagIdx].Name = "flag" + flagIdx;
                this.mFlagMenuItem[flagIdx].Text = mMap.GetFlagName(flagIdx);
                this.mFlagMenuItem[flagIdx].Click += new System.EventHandler(this.flagMapToolStripMenuItem_Click);
                this.flagAsToolStripMenuItem.DropDownItems.Add(this.mFlagMenuItem[flagIdx]);
            }
        }
        else
        {
            flagAsToolStripMenuItem.Visible = false;
            flagAsToolStripMenuItem.Enabled = false;
        }

    }

    #region Designer
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
            // The dialogs are made with the form, not in components.
            mGoto.Dispose();
            mComment.Dispose();
            mLabel.Dispose();
            mFind.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: a toolbar of statement, step, source-toggle and map-file buttons above a
    /// docked render panel, plus the context menu with its map-type submenu. Input handlers beyond
    /// these are added in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPUDisassemblerForm));
        this.toolStrip1 = new System.Windows.Forms.ToolStrip();
        this.toolStripShowStatement = new System.Windows.Forms.ToolStripButton();
        this.toolStripStepIn = new System.Windows.Forms.ToolStripButton();
        this.toolStripStepOver = new System.Windows.Forms.ToolStripButton();
        this.toolStripStepOut = new System.Windows.Forms.ToolStripButton();
        this.toolStripButtonToggleCode = new System.Windows.Forms.ToolStripButton();
        this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this.saveMapButton = new System.Windows.Forms.ToolStripButton();
        this.openMapButton = new System.Windows.Forms.ToolStripButton();
        this.clearMapButton = new System.Windows.Forms.ToolStripButton();
        this.panelASM = new RenderPanel();
        this.contextMenuASM = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.mapAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.codeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.byteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.wordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.longToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.aSCIIStringToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.unknownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.commentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
        this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.gotoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
        this.viewInHexEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.dumpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.flagAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStrip1.SuspendLayout();
        this.contextMenuASM.SuspendLayout();
        this.SuspendLayout();
        // 
        // toolStrip1
        // 
        this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripShowStatement,
            this.toolStripStepIn,
            this.toolStripStepOver,
            this.toolStripStepOut,
            this.toolStripButtonToggleCode,
            this.toolStripSeparator1,
            this.saveMapButton,
            this.openMapButton,
            this.clearMapButton});
        this.toolStrip1.Location = new System.Drawing.Point(0, 0);
        this.toolStrip1.Name = "toolStrip1";
        this.toolStrip1.Size = new System.Drawing.Size(667, 25);
        this.toolStrip1.TabIndex = 0;
        this.toolStrip1.Text = "toolStrip1";
        // 
        // toolStripShowStatement
        // 
        this.toolStripShowStatement.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.toolStripShowStatement.Image = Resources.Statement;
        this.toolStripShowStatement.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolStripShowStatement.Name = "toolStripShowStatement";
        this.toolStripShowStatement.Size = new System.Drawing.Size(23, 22);
        this.toolStripShowStatement.Text = "Show Statement";
        this.toolStripShowStatement.Click += new System.EventHandler(this.toolStripShowStatement_Click);
        // 
        // toolStripStepIn
        // 
        this.toolStripStepIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.toolStripStepIn.Image = Resources.StepIn;
        this.toolStripStepIn.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolStripStepIn.Name = "toolStripStepIn";
        this.toolStripStepIn.Size = new System.Drawing.Size(23, 22);
        this.toolStripStepIn.Text = "Step In";
        this.toolStripStepIn.Click += new System.EventHandler(this.toolStripStepIn_Click);
        // 
        // toolStripStepOver
        // 
        this.toolStripStepOver.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.toolStripStepOver.Image = Resources.StepOver;
        this.toolStripStepOver.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolStripStepOver.Name = "toolStripStepOver";
        this.toolStripStepOver.Size = new System.Drawing.Size(23, 22);
        this.toolStripStepOver.Text = "Step Over";
        this.toolStripStepOver.Click += new System.EventHandler(this.toolStripStepOver_Click);
        // 
        // toolStripStepOut
        // 
        this.toolStripStepOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.toolStripStepOut.Image = Resources.StepOut;
        this.toolStripStepOut.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolStripStepOut.Name = "toolStripStepOut";
        this.toolStripStepOut.Size = new System.Drawing.Size(23, 22);
        this.toolStripStepOut.Text = "Step Out";
        this.toolStripStepOut.Click += new System.EventHandler(this.toolStripStepOut_Click);
        // 
        // toolStripButtonToggleCode
        // 
        this.toolStripButtonToggleCode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.toolStripButtonToggleCode.Image = Resources.SourceC__;
        this.toolStripButtonToggleCode.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolStripButtonToggleCode.Name = "toolStripButtonToggleCode";
        this.toolStripButtonToggleCode.Size = new System.Drawing.Size(23, 22);
        this.toolStripButtonToggleCode.Text = "Toggle Code";
        this.toolStripButtonToggleCode.Click += new System.EventHandler(this.toolStripButtonToggleCode_Click);
        // 
        // toolStripSeparator1
        // 
        this.toolStripSeparator1.Name = "toolStripSeparator1";
        this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
        // 
        // saveMapButton
        // 
        this.saveMapButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.saveMapButton.Image = ((System.Drawing.Image)(resources.GetObject("saveMapButton.Image")));
        this.saveMapButton.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.saveMapButton.Name = "saveMapButton";
        this.saveMapButton.Size = new System.Drawing.Size(23, 22);
        this.saveMapButton.Text = "Save Mapping as ...";
        this.saveMapButton.Click += new System.EventHandler(this.saveMapButton_Click);
        // 
        // openMapButton
        // 
        this.openMapButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.openMapButton.Image = ((System.Drawing.Image)(resources.GetObject("openMapButton.Image")));
        this.openMapButton.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.openMapButton.Name = "openMapButton";
        this.openMapButton.Size = new System.Drawing.Size(23, 22);
        this.openMapButton.Text = "Open Mapping";
        this.openMapButton.Click += new System.EventHandler(this.openMapButton_Click);
        // 
        // clearMapButton
        // 
        this.clearMapButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.clearMapButton.Image = ((System.Drawing.Image)(resources.GetObject("clearMapButton.Image")));
        this.clearMapButton.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.clearMapButton.Name = "clearMapButton";
        this.clearMapButton.Size = new System.Drawing.Size(23, 22);
        this.clearMapButton.Text = "Clear Mapping";
        this.clearMapButton.Click += new System.EventHandler(this.clearMapButton_Click);
        // 
        // panelASM
        // 
        this.panelASM.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.panelASM.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panelASM.Location = new System.Drawing.Point(0, 25);
        this.panelASM.Name = "panelASM";
        this.panelASM.Size = new System.Drawing.Size(667, 415);
        this.panelASM.TabIndex = 1;
        this.panelASM.TabStop = true;
        this.panelASM.Click += new System.EventHandler(this.panelASM_Click);
        this.panelASM.Paint += new System.Windows.Forms.PaintEventHandler(this.panelASM_Paint);
        this.panelASM.MouseEnter += new System.EventHandler(this.panelASM_MouseEnter);
        this.panelASM.MouseLeave += new System.EventHandler(this.panelASM_MouseLeave);
        this.panelASM.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelASM_MouseMove);
        // 
        // contextMenuASM
        // 
        this.contextMenuASM.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mapAsToolStripMenuItem,
            this.flagAsToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.commentToolStripMenuItem,
            this.toolStripSeparator3,
            this.findToolStripMenuItem,
            this.gotoToolStripMenuItem,
            this.toolStripSeparator2,
            this.viewInHexEditorToolStripMenuItem,
            this.dumpToolStripMenuItem});
        this.contextMenuASM.Name = "contextMenu";
        this.contextMenuASM.Size = new System.Drawing.Size(170, 192);
        this.contextMenuASM.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuASM_Opening);
        // 
        // mapAsToolStripMenuItem
        // 
        this.mapAsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.codeToolStripMenuItem,
            this.byteToolStripMenuItem,
            this.wordToolStripMenuItem,
            this.longToolStripMenuItem,
            this.aSCIIStringToolStripMenuItem,
            this.unknownToolStripMenuItem});
        this.mapAsToolStripMenuItem.Name = "mapAsToolStripMenuItem";
        this.mapAsToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
        this.mapAsToolStripMenuItem.Text = "Map as ...";
        // 
        // codeToolStripMenuItem
        // 
        this.codeToolStripMenuItem.Name = "codeToolStripMenuItem";
        this.codeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.codeToolStripMenuItem.Text = "Code";
        this.codeToolStripMenuItem.Click += new System.EventHandler(this.codeToolStripMenuItem_Click);
        // 
        // byteToolStripMenuItem
        // 
        this.byteToolStripMenuItem.Name = "byteToolStripMenuItem";
        this.byteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.byteToolStripMenuItem.Text = "Byte";
        this.byteToolStripMenuItem.Click += new System.EventHandler(this.byteToolStripMenuItem_Click);
        // 
        // wordToolStripMenuItem
        // 
        this.wordToolStripMenuItem.Name = "wordToolStripMenuItem";
        this.wordToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.wordToolStripMenuItem.Text = "Word";
        this.wordToolStripMenuItem.Click += new System.EventHandler(this.wordToolStripMenuItem_Click);
        // 
        // longToolStripMenuItem
        // 
        this.longToolStripMenuItem.Name = "longToolStripMenuItem";
        this.longToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.longToolStripMenuItem.Text = "Long";
        this.longToolStripMenuItem.Click += new System.EventHandler(this.longToolStripMenuItem_Click);
        // 
        // aSCIIStringToolStripMenuItem
        // 
        this.aSCIIStringToolStripMenuItem.Name = "aSCIIStringToolStripMenuItem";
        this.aSCIIStringToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.aSCIIStringToolStripMenuItem.Text = "ASCII String";
        this.aSCIIStringToolStripMenuItem.Click += new System.EventHandler(this.aSCIIStringToolStripMenuItem_Click);
        // 
        // unknownToolStripMenuItem
        // 
        this.unknownToolStripMenuItem.Name = "unknownToolStripMenuItem";
        this.unknownToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
        this.unknownToolStripMenuItem.Text = "Unknown";
        this.unknownToolStripMenuItem.Click += new System.EventHandler(this.unknownToolStripMenuItem_Click);
        // 
        // renameToolStripMenuItem
        // 
        this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
        this.renameToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
        this.renameToolStripMenuItem.Text = "Label";
        this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
        // 
        // commentToolStripMenuItem
        // 
        this.commentToolStripMenuItem.Name = "commentToolStripMenuItem";
        this.commentToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
        this.commentToolStripMenuItem.Text = "Comment";
        this.commentToolStripMenuItem.Click += new System.EventHandler(this.commentToolStripMenuItem_Click);
        // 
        // toolStripSeparator3
        // 
        this.toolStripSeparator3.Name = "toolStripSeparator3";
        this.toolStripSeparator3.Size = new System.Drawing.Size(166, 6);
        // 
        // findToolStripMenuItem
        // 
        this.findToolStripMenuItem.Name = "findToolStripMenuItem";
        this.findToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
        this.findToolStripMenuItem.Text = "Find";
        this.findToolStripMenuItem.Click += new System.EventHandler(this.findToolStripMenuItem_Click);
        // 
        // gotoToolStripMenuItem
        // 
        this.gotoToolStripMenuItem.Name = "gotoToolStripMenuItem";
        this.gotoToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
        this.gotoToolStripMenuItem.Text = "Goto";
        this.gotoToolStripMenuItem.Click += new System.EventHandler(this.gotoToolStripMenuItem_Click);
        // 
        // toolStripSeparator2
        // 
        this.toolStripSeparator2.Name = "toolStripSeparator2";
        this.toolStripSeparator2.Size = new System.Drawing.Size(166, 6);
        // 
        // viewInHexEditorToolStripMenuItem
        // 
        this.viewInHexEditorToolStripMenuItem.Name = "viewInHexEditorToolStripMenuItem";
        this.viewInHexEditorToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
        this.viewInHexEditorToolStripMenuItem.Text = "View in Hex Editor";
        this.viewInHexEditorToolStripMenuItem.Click += new System.EventHandler(this.viewInHexEditorToolStripMenuItem_Click);
        // 
        // dumpToolStripMenuItem
        // 
        this.dumpToolStripMenuItem.Name = "dumpToolStripMenuItem";
        this.dumpToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
        this.dumpToolStripMenuItem.Text = "Dump";
        // 
        // flagAsToolStripMenuItem
        // 
        this.flagAsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2});
        this.flagAsToolStripMenuItem.Name = "flagAsToolStripMenuItem";
        this.flagAsToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
        this.flagAsToolStripMenuItem.Text = "Flag as ...";
        // 
        // toolStripMenuItem2
        // 
        this.toolStripMenuItem2.Name = "toolStripMenuItem2";
        this.toolStripMenuItem2.Size = new System.Drawing.Size(152, 22);
        this.toolStripMenuItem2.Text = "???";
        // 
        // CPUDisassemblerForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(667, 440);
        this.Controls.Add(this.panelASM);
        this.Controls.Add(this.toolStrip1);
        this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Name = "CPUDisassemblerForm";
        this.Text = "DiassemblerForm";
        this.Activated += new System.EventHandler(this.DisassemblerForm_Activated);
        this.Deactivate += new System.EventHandler(this.DisassemblerForm_Deactivate);
        this.toolStrip1.ResumeLayout(false);
        this.toolStrip1.PerformLayout();
        this.contextMenuASM.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
    
    public CPUMgr GetCPU()
    {
        return mCPU;
    }

    /// <summary>
    /// Undoes the console and quit subscriptions made in the constructor before the base unbinding.
    /// </summary>
    public override void RemoveBind()
    {
        Emulator.Console.OnBreak-=new EmulatorMgr.OnBreakDelegate(CPUOnBreak);
        Emulator.Console.OnRun-=new EmulatorMgr.OnRunDelegate(CPUOnRun);
        mParentControl.OnBeforeQuit-=new MainForm.EmulatorQuit(Quit);
        base.RemoveBind();
    }

    /// <summary>
    /// Collapses the selection onto the address and scrolls it into view.
    /// </summary>
    public void SetSelectedPos(UInt32 _uiPos)
    {
        muiSelectedEndPos=muiSelectedPos=_uiPos;
        FocusSelectedPos();
    }
    public UInt32 GetSelectedPos()
    {
        return muiSelectedPos;
    }
    public FindDiag GetFindDialog()
    {
        return mFind;
    }

    #region Save layout in a string
    /// <summary>
    /// Persist string for the docking layout, distinct for each CPU name.
    /// </summary>
    private string SaveLayoutInfo()
    {
        return "Disasm."+mCPU.GetName();
    }
    #endregion
    
    #region Load layout from a string
    public void LoadLayoutInfo(string _sLayoutData)
    {
    }
    #endregion

    /// <summary>
    /// Saves the map to the per-ROM path read by the constructor; sound is cleared before the save
    /// and the console is played again after it.
    /// </summary>
    void Quit()
    {
        Emulator.Console.ClearSound();
        mMap.Save(Emulator.ROMFolder+"\\"+Emulator.ROMName+"-"+mCPU.GetName()+".map");
        Emulator.Console.Play();
    }

    #region Breakpoints
    /// <summary>
    /// The breakpoint list changed elsewhere; repainting lets the gutter icons follow.
    /// </summary>
    void OnBreakChange()
    {
        panelASM.Invalidate();
    }
    #endregion

    #region TOOLS
    void DisassemblerForm_Activated(object sender, EventArgs e)
    {
        mParentControl.SetReturnFocus(this);
    }

    void DisassemblerForm_Deactivate(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// On a break the anchor jumps to the running address and the view scrolls to it if needed.
    /// </summary>
    void CPUOnBreak(CPUMgr _CPU)
    {
            RefreshDebugCursor();
            panelASM.Invalidate();
    }

    /// <summary>
    /// Running clears the cursor marker; painting compares this value against each code row's
    /// address.
    /// </summary>
    void CPUOnRun(CPUMgr _CPU)
    {
        muiDebugCursorPos=UInt32.MaxValue;
        panelASM.Invalidate();
    }

    /// <summary>
    /// Each step first resumes the console, then hands the step kind to the CPU.
    /// </summary>
    void StepIn()
    {
        Emulator.Console.Play();
        mCPU.StepIn();
    }
    void StepOut()
    {
        Emulator.Console.Play();
        mCPU.StepOut();
    }
    void StepOver()
    {
        Emulator.Console.Play();
        mCPU.StepOver();
    }

    void Play()
    {
        Emulator.Console.Play();
    }

    void Pause()
    {
        Emulator.Console.Break();
    }

    #endregion

    #region Events
    /// <summary>
    /// Arrows move the anchor one row and keep it visible; Page Down and Page Up move both anchor
    /// and view by a page; L, semicolon, Ctrl+F and Ctrl+G open the label, comment, find and goto
    /// dialogs; F9 toggles an execute breakpoint; F10 and F11 step.
    /// </summary>
    void panelASM_OnKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Down:
                // The limits are the last bus address and the last row of the item there, so the
                // anchor cannot pass the final row.
                MoveLineDown(ref muiSelectedPos, ref muiSelectedLine, mBus.GetSize() - 1, GetLineCountByPos(mBus.GetSize() - 1) - 1, 1);
                FocusSelectedLine();
                panelASM.Invalidate();
                break;
            case Keys.Up:
                MoveLineUp(ref muiSelectedPos, ref muiSelectedLine, 1);
                FocusSelectedLine();
                panelASM.Invalidate();
                break;
            case Keys.Next:
                // A page is the number of whole rows that fit, minus one, so one row stays in
                // view; for example 400 pixels of 16-pixel rows gives 24.
                UInt32 uiPageDown = (uint)Math.Max((panelASM.Height / mText.LineHeight) - 1, 0);
                MoveLineDown(ref muiSelectedPos, ref muiSelectedLine, mBus.GetSize() - 1, GetLineCountByPos(mBus.GetSize() - 1) - 1, uiPageDown);
                MoveLineDown(ref muiViewPos, ref muiViewLine, mBus.GetSize() - 1, GetLineCountByPos(mBus.GetSize() - 1) - 1, uiPageDown);
                panelASM.Invalidate();
                break;
            case Keys.Prior:
                UInt32 uiPageUp = (uint)Math.Max((panelASM.Height / mText.LineHeight) - 1, 0);
                MoveLineUp(ref muiSelectedPos, ref muiSelectedLine, uiPageUp);
                MoveLineUp(ref muiViewPos, ref muiViewLine, uiPageUp);
                panelASM.Invalidate();
                break;
            case Keys.L:
                renameToolStripMenuItem_Click(this, null);
                break;
            case Keys.OemSemicolon:
                commentToolStripMenuItem_Click(this, null);
                break;
            case Keys.F:
            {
                if((e.Modifiers & Keys.Control)!=0)
                    findToolStripMenuItem_Click(this, null);
                break;
            }
            case Keys.G:
            {
                if((e.Modifiers&Keys.Control)!=0)
                    gotoToolStripMenuItem_Click(this,null);
                break;
            }
            case Keys.F9:
            {
                if (mParentControl.GetBreakpoints() == null)
                    break;
                // Breakpoint covering only the anchor address; Find matches it against existing
                // breakpoints so the key toggles it.
                Breakpoint breakpoint=new Breakpoint(mBus, muiSelectedPos, muiSelectedPos, true, false, false);
                int iBreakIdx=mParentControl.GetBreakpoints().Find(breakpoint);
                if (iBreakIdx!=-1)
                    mParentControl.GetBreakpoints().Remove(iBreakIdx);
                else
                    mParentControl.GetBreakpoints().Add(breakpoint);
                break;
            }
            case Keys.F10:
            {
                e.Handled=true;
                StepOver();
                break;
            }
            case Keys.F11:
            {
                e.Handled=true;
                // Shift+F11 steps out, plain F11 steps in.
                if (e.Shift)
                    StepOut();
                else
                    StepIn();
                break;
            }
        }
        // With Shift held, an arrow moves the anchor while the end stays put, so the range between
        // them grows or shrinks.
        if (!e.Shift)
        {
            muiSelectedEndPos=muiSelectedPos;
            muiSelectedEndLine=muiSelectedLine;
        }
    }
    void panelASM_OnMouseWheel(object sender, MouseEventArgs e)
    {
        // One wheel notch is 120 units of Delta and a positive value scrolls up; for example -240
        // moves the view two rows down. Only the view moves, not the selection.
        int linecount = e.Delta/120;
        if (linecount > 0)
        {
            MoveLineUp(ref muiViewPos, ref muiViewLine, (uint)linecount);
        }
        else
        {
            MoveLineDown(ref muiViewPos, ref muiViewLine, mBus.GetSize() - 1, GetLineCountByPos(mBus.GetSize() - 1) - 1, (uint)-linecount);
        }
        panelASM.Invalidate();
    }
    /// <summary>
    /// The clicked row is e.Y divided by the row height, counted down from the view top with
    /// MoveLineDown, so rows inside an item count one by one.
    /// </summary>
    void panelASM_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            if (Control.ModifierKeys==Keys.Shift)
            {
                muiSelectedEndPos = muiViewPos;
                muiSelectedEndLine = muiViewLine;
                MoveLineDown(ref muiSelectedEndPos, ref muiSelectedEndLine, mBus.GetSize() - 1, GetLineCountByPos(mBus.GetSize() - 1) - 1, (uint)(e.Y / mText.LineHeight));
            }
            else
            {
                muiSelectedPos = muiViewPos;
                muiSelectedLine = muiViewLine;
                MoveLineDown(ref muiSelectedPos, ref muiSelectedLine, mBus.GetSize() - 1, GetLineCountByPos(mBus.GetSize() - 1) - 1, (uint)(e.Y / mText.LineHeight));
                muiSelectedEndPos = muiSelectedPos;
                muiSelectedEndLine = muiSelectedLine;
            }
            // A click within two character widths of the left edge also toggles a breakpoint at
            // the anchor address.
            if (e.X < mText.CharWidth * 2 && mParentControl.GetBreakpoints() != null)
            {
                Breakpoint breakpoint = new Breakpoint(mBus, muiSelectedPos, muiSelectedPos, true, false, false);
                int iBreakIdx = mParentControl.GetBreakpoints().Find(breakpoint);
                if (iBreakIdx != -1)
                    mParentControl.GetBreakpoints().Remove(iBreakIdx);
                else
                    mParentControl.GetBreakpoints().Add(breakpoint);
            }
            panelASM.Invalidate();
        }
        if (e.Button == MouseButtons.Right)
        {
            // A right-click only shows the menu; the selection is left unchanged.
            contextMenuASM.Show(panelASM.PointToScreen(e.Location));
        }
    }
    /// <summary>
    /// Dragging with the left button moves the selection end to the row under the pointer; the
    /// panel repaints only when that row changed.
    /// </summary>
    void panelASM_MouseMoveSelect(object sender, MouseEventArgs e)
    {
        if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
        {
            UInt32 uiOldEndPos=muiSelectedEndPos;
            UInt32 uiOldLine=muiSelectedEndLine;
            muiSelectedEndPos = muiViewPos;
            muiSelectedEndLine=muiViewLine;
            MoveLineDown(ref muiSelectedEndPos, ref muiSelectedEndLine, mBus.GetSize() - 1, GetLineCountByPos(mBus.GetSize() - 1) - 1, (uint)(e.Y / mText.LineHeight));
            if(uiOldEndPos!=muiSelectedEndPos||uiOldLine!=muiSelectedEndLine)
                panelASM.Invalidate();
        }
    }
    void panelASM_MouseUp(object sender, MouseEventArgs e)
    {
    }
    #endregion

    #region RENDER
    /// <summary>
    /// Plain opcode text at an address, using the map's flags for that address.
    /// </summary>
    public string GetCode(UInt32 _uiPos)
    {
        return mCPU.GetDiasm().GetOpcodeText(mBus,_uiPos,mMap.GetFlags(_uiPos));
    }

    /// <summary>
    /// Walks rows from the view position, printing each row into mText and noting source bands,
    /// selected rows, breakpoint positions and the cursor row. It then draws backgrounds, bands,
    /// the selection, breakpoint icons and the cursor, and renders the text last so it stays on
    /// top.
    /// </summary>
    void panelASM_Paint(object sender, PaintEventArgs e)
    {
        mText.Clear(e.Graphics);

        // One extra row covers a partly visible bottom row; uiCursorLine starting at this count
        // means no cursor row.
        UInt32 uiLineCount = (UInt32)(panelASM.Height / mText.LineHeight) + 1;
        UInt32 uiLine = 0;
        UInt32 uiCursorLine = uiLineCount;
        UInt32 uiFirstSelectedLine = 0;
        UInt32 uiLastSelectedLine = 0;
        string sComment;
        bool bCommentLabelDefinition = false;
        UInt32 uiViewPos = muiViewPos;
        UInt32 uiViewLine = muiViewLine;
        // The view may start in the middle of an item, so that item's comment, source and label
        // state are rebuilt for the starting row.
        sComment = mMap.GetComment(uiViewPos);
        UInt32 uiCommentLineCount = mMap.GetCommentLineCount(uiViewPos);
        mLinesColor.Clear();
        SourceRegion region=new SourceRegion();
        UInt32 uiLineCountSrc=0;
        // Comment lines already above the view are skipped: for example 2 source rows, 3 comment
        // rows and view row 4 skip min(4-2, 3) = 2 lines.
        if (mShowSrc && mSrc!=null && mSrc.GetSrcRegion(mCPU, uiViewPos, out region))
            uiLineCountSrc=region.EndLine-region.StartLine;
        // The comment rows come after the source rows.
        sComment = SkipCommentLine(sComment, Math.Min(uiViewLine - Math.Min(uiViewLine, uiLineCountSrc), uiCommentLineCount));
        // If the view starts inside the source rows, the band covers the rows left, which is the
        // source count minus the view row.
        if (uiViewLine < uiLineCountSrc)
            mLinesColor.Add(new LineColor(0, uiLineCountSrc - uiViewLine));
        // Starting beyond the label row means the label was printed above the view, so it is not
        // printed again.
        if (uiViewLine > uiCommentLineCount + uiLineCountSrc)
            bCommentLabelDefinition = true;
        List<Point> listBreakPointEnable=new List<Point>((int) uiLineCount);
        List<Point> listBreakPointDisable=new List<Point>((int) uiLineCount);
        bool bFirstLineSelected=false;
        for (UInt32 uiIndexLine = 0;  uiIndexLine < uiLineCount; uiIndexLine++)
        {
            // Stops early once the position passes the end of the bus.
            if (uiViewPos >= mBus.GetSize())
                break;
            // Row 0 of an item reloads its comment, source region and label state, and starts a
            // band for its source rows.
            if (uiViewLine==0)
            {
                sComment = mMap.GetComment(uiViewPos);
                uiCommentLineCount = mMap.GetCommentLineCount(uiViewPos);
                bCommentLabelDefinition = false;
                if (mShowSrc && mSrc!=null && mSrc.GetSrcRegion(mCPU, uiViewPos, out region))
                    uiLineCountSrc=region.EndLine-region.StartLine;
                else
                    uiLineCountSrc=0;
                if (0<uiLineCountSrc)
                    mLinesColor.Add(new LineColor(uiIndexLine,  uiLineCountSrc+uiIndexLine));
            }

            // Row order inside an item: source rows, comment rows, then the label row if there is
            // one, then the instruction or data row.
            if (uiViewLine < uiLineCountSrc)
            {
                mText.Print(string.Format("  {0}", mSrc.GetCodeLine(region.FileIndex, region.StartLine + uiViewLine)), Color.Aquamarine);
            }
            else if (uiViewLine < uiCommentLineCount + uiLineCountSrc)
            {
                // Address column: the map name right-aligned in 4 characters, a colon, then the
                // address zero-padded to the digit count; name ROM at 0xFF10 with 6 digits prints
                // "   ROM:00FF10  ".
                mText.Print(string.Format("  {1,4}:{0,"+muiAddrDigitCount+":X"+muiAddrDigitCount+"}  ", uiViewPos, mMap.GetMapName(uiViewPos)));
                string sCommentLine;
                sComment = CopyCommentLine(out sCommentLine, sComment);
                if (sCommentLine != null && sCommentLine.Length > 0)
                    mText.Print(string.Format(";{0}", sCommentLine), Color.Green);
            }
            else if((!bCommentLabelDefinition)&&mMap.GetLabel(uiViewPos)!=null)
            {
                // Label row, printed once per item; the flag set here makes the next row the
                // instruction row.
                mText.Print(string.Format("  {1,4}:{0," + muiAddrDigitCount + ":X" + muiAddrDigitCount + "}  ", uiViewPos, mMap.GetMapName(uiViewPos)));
                mText.PrintWithTag(ToolTipTypeTag.ToolTip_LabelDef, string.Format("{0}:", mMap.GetLabel(uiViewPos)), Color.Blue);
                bCommentLabelDefinition = true;

            }
            else
            {
                MapTypes eType = mMap.GetMapType(uiViewPos);
                mText.Print(string.Format("  {1,4}:{0," + muiAddrDigitCount + ":X" + muiAddrDigitCount + "}  ", uiViewPos, mMap.GetMapName(uiViewPos)));
                // Breakpoint state is queried for each instruction row; the icons are queued and
                // drawn after the backgrounds.
                BreakpointsForm.BreakStatus eBreakStatus = mParentControl.GetBreakpoints()!=null?mParentControl.GetBreakpoints().NeedToBreakExec(uiViewPos, mBus) : BreakpointsForm.BreakStatus.None;
                if (eBreakStatus == BreakpointsForm.BreakStatus.Active)
                    listBreakPointEnable.Add(new Point(4, (int)(uiLine * mText.LineHeight + (mText.LineHeight-mBmpEnableBreak.Height)/2)));
                else if (eBreakStatus == BreakpointsForm.BreakStatus.Disable)
                    listBreakPointDisable.Add(new Point(4, (int)(uiLine * mText.LineHeight + (mText.LineHeight - mBmpDisableBreak.Height) / 2)));
                switch (eType)
                {
                    case MapTypes.Code:
                        {
                            // The statement arrow is shown only while the emulator is stopped and
                            // this code row is at the running address.
                            if (Emulator.Console.IsNeedBreak() && muiDebugCursorPos == uiViewPos)
                                uiCursorLine = uiLine;
                            // Disassemblers with formatted text embed tagged commands; the others
                            // give plain text, split here on spaces into mnemonic and operand.
                            if(mCPU.GetDiasm().IsSupportFormatedText())
                                PrintFormatedOpcode(mCPU.GetDiasm().GetOpcodeFormatedText(mBus, uiViewPos, mMap.GetFlags(uiViewPos)));
                            else
                            {
                                string sOpcode = mCPU.GetDiasm().GetOpcodeText(mBus, uiViewPos, mMap.GetFlags(uiViewPos));
                                string[] asOpcodeParts = sOpcode.Split(' ');
                                mText.Print("  ");
                                mText.PrintWithTag(ToolTipTypeTag.ToolTip_Opcode, asOpcodeParts[0], Color.Brown);
                                if (asOpcodeParts.Length > 1)
                                {
                                    // The operand words are rejoined with single spaces into one
                                    // operand string.
                                    for(int i=2;i<asOpcodeParts.Length;i++)
                                        asOpcodeParts[1] += " " + asOpcodeParts[i];
                                    asOpcodeParts = new string[] { asOpcodeParts[0], asOpcodeParts[1] };
                                    PrintTagText[] aTextTag=null;
                                    // A $-prefixed operand with at least six hex digits is read as
                                    // an address, and a label at that address replaces it,
                                    // followed by the rest as plain text. For example "$00FF10,d0"
                                    // gives address 0xFF10 and a trailing ",d0".
                                    if(asOpcodeParts[1].Length>0 && asOpcodeParts[1][0]=='$')
                                    {
                                        int iCountDigit=TextParserUtil.CountHexDigit(asOpcodeParts[1],1);
                                        if(iCountDigit>=6)
                                        {
                                            UInt32 uiAddr=Convert.ToUInt32(asOpcodeParts[1].Substring(1,iCountDigit),16);
                                            string sLabel=mMap.GetLabel(uiAddr);
                                            if(sLabel!=null)
                                            {
                                                string sAfter=asOpcodeParts[1].Substring(1+iCountDigit);
                                                if(sAfter.Length>0)
                                                    aTextTag=new PrintTagText[2];
                                                else
                                                    aTextTag=new PrintTagText[1];
                                                aTextTag[0]=new PrintTagText(ToolTipTypeTag.ToolTip_Label,sLabel,Color.Blue, Color.White);
                                                if(sAfter.Length>0)
                                                    aTextTag[1] = new PrintTagText(ToolTipTypeTag.ToolTip_None,sAfter,Color.Black, Color.White);
                                            }
                                        }
                                    }
                                    // Otherwise the operand is scanned for embedded label and
                                    // memory markers.
                                    if(aTextTag==null)
                                        aTextTag=PrintOperand(asOpcodeParts[1]);
                                    // The operand starts after the mnemonic padded to 8
                                    // characters: "move" gets four spaces, and a mnemonic of 8 or
                                    // more gets one.
                                    if (asOpcodeParts[0].Length >= 8)
                                        mText.Print(" ");
                                    else
                                    {
                                        StringBuilder sbPadding = new StringBuilder(8);
                                        for (int i = asOpcodeParts[0].Length; i < 8; i++)
                                        {
                                            sbPadding.Append(" ");
                                        }
                                        mText.Print(sbPadding.ToString());
                                    }
                                    foreach(PrintTagText tagText in aTextTag)
                                        mText.PrintWithTag(tagText.Tag, tagText.Text, tagText.TextColor, tagText.BackColor);
                                }
                            }
                            break;
                        }
                    case MapTypes.Data8:
                        {
                            // Data rows print a directive and a value; multibyte values are
                            // assembled in the disassembler's byte order.
                            mText.Print("  dc.8 ", Color.PaleVioletRed);
                            mText.Print(string.Format("${0,2:X2}", mBus.GetByte(uiViewPos)));
                            break;
                        }
                    case MapTypes.Data16:
                        {
                            mText.Print("  dc.16 ", Color.PaleVioletRed);
                            // Big-endian prints the byte at the address first: bytes 12 34 show
                            // $1234 big-endian and $3412 little-endian.
                            if(mDisasm.GetEndiannessType()==EndiannessTypes.BigEndian)
                                mText.Print(string.Format("${0,2:X2}{1,2:X2}", mBus.GetByte(uiViewPos), mBus.GetByte(uiViewPos + 1)));
                            else
                                mText.Print(string.Format("${0,2:X2}{1,2:X2}", mBus.GetByte(uiViewPos+1), mBus.GetByte(uiViewPos)));
                            break;
                        }
                    case MapTypes.Data24:
                        {
                            mText.Print("  dc.24 ", Color.PaleVioletRed);
                            string sLabel=null;
                            UInt32 uiAddr;
                            // For example bytes 12 34 56 give 0x123456 big-endian and 0x563412
                            // little-endian.
                            if(mDisasm.GetEndiannessType()==EndiannessTypes.BigEndian)
                                uiAddr=(UInt32) ((mBus.GetByte(uiViewPos)<<16) | (mBus.GetByte(uiViewPos + 1)<<8) | (mBus.GetByte(uiViewPos + 2)));
                            else
                                uiAddr=(UInt32) ((mBus.GetByte(uiViewPos+2)<<16) | (mBus.GetByte(uiViewPos+1)<<8) | (mBus.GetByte(uiViewPos)));
                            // A label replaces the value only when the disassembler's long size is
                            // 3 bytes, the width of this directive.
                            if(mDisasm.GetLongSize()==3)
                               sLabel=mMap.GetLabel(uiAddr);
                            if(sLabel!=null)
                                mText.PrintWithTag(ToolTipTypeTag.ToolTip_Label,sLabel, Color.Blue);
                            else
                                mText.Print(string.Format("${0,6:X6}", uiAddr));
                            break;
                        }
                    case MapTypes.Data32:
                        {
                            mText.Print("  dc.32 ", Color.PaleVioletRed);
                            string sLabel=null;
                            UInt32 uiAddr;
                            if(mDisasm.GetEndiannessType()==EndiannessTypes.BigEndian)
                                uiAddr=(UInt32) ((mBus.GetByte(uiViewPos)<<24) | (mBus.GetByte(uiViewPos + 1)<<16) | (mBus.GetByte(uiViewPos + 2)<<8) | (mBus.GetByte(uiViewPos + 3)));
                            else
                                uiAddr=(UInt32) ((mBus.GetByte(uiViewPos+3)<<24) | (mBus.GetByte(uiViewPos+2)<<16) | (mBus.GetByte(uiViewPos+1)<<8) | (mBus.GetByte(uiViewPos)));
                            // Same label rule, for a long size of 4 bytes.
                            if(mDisasm.GetLongSize()==4)
                               sLabel=mMap.GetLabel(uiAddr);
                            if(sLabel!=null)
                                mText.PrintWithTag(ToolTipTypeTag.ToolTip_Label,sLabel, Color.Blue);
                            else
                                mText.Print(string.Format("${0,8:X8}", uiAddr));
                            break;
                        }
                    case MapTypes.DataAscii:
                        {
                            mText.Print("  dc.8 ",Color.PaleVioletRed);
                            StringBuilder buffer=new StringBuilder(256);
                            bool bInText=false;
                            bool bSeparator=false;
                            // The string spans this address and each following SubCode byte; the
                            // first byte is always taken.
                            for(UInt32 uiOffset=0;uiOffset==0 || mMap.GetMapType(uiViewPos+uiOffset)==MapTypes.SubCode;uiOffset++)
                            {
                                char cValue=(char) mBus.GetByte(uiViewPos+uiOffset);
                                // Bytes from 0x20 to 0x7E go inside quotes; other bytes close any
                                // open quote and print as two hex digits, with commas between
                                // pieces. For example bytes 'H', 'i', 0 print 'Hi', 00.
                                if(cValue>=' ' && cValue<127)
                                {
                                    if(!bInText)
                                    {
                                        if (bSeparator)
                                            buffer.Append(", ");
                                        bInText = true;
                                        buffer.Append("'");
                                    }
                                    buffer.Append(cValue);
                                }
                                else
                                {
                                    if(bInText)
                                    {
                                        bInText=false;
                                        buffer.Append("'");
                                    }
                                    if(bSeparator)
                                        buffer.Append(", ");
                                    buffer.AppendFormat("{0,2:X2}",(byte)cValue);
                                }
                                bSeparator=true;
                            }
                            if(bInText)
                                buffer.Append("'");
                            mText.Print(buffer.ToString());
                            break;
                        }
                    default:
                        mText.Print(string.Format("?? {0,2:X2}", mBus.GetByte(uiViewPos)));
                        break;
                }
                // Comment text left over after the comment rows goes on the instruction row,
                // starting at column 35 of the text cursor, with one leading newline dropped.
                if (sComment != null && sComment.Length!=0)
                {
                    if (sComment[0] == '\n')
                        sComment = sComment.Remove(0, 1);
                    if (mText.Cursor.X < 35)
                        mText.Cursor = new Point(35, mText.Cursor.Y);
                    mText.Print(string.Format(";{0}", sComment), Color.Green);
                }
            }
            // The selection band runs from the first row found inside the selection to one past
            // the last, because uiLastSelectedLine is set after the increment.
            if (!bFirstLineSelected && IsInsideSelection(uiViewPos, uiViewLine))
            {
                bFirstLineSelected = true;
                uiFirstSelectedLine = uiLine;
            }
            uiLine++;
            mText.Print("\n");
            if (IsInsideSelection(uiViewPos, uiViewLine))
                uiLastSelectedLine = uiLine;
            // Advances one row with the same clamps as keyboard moves.
            MoveLineDown(ref uiViewPos, ref uiViewLine, mBus.GetSize() - 1, GetLineCountByPos(mBus.GetSize() - 1) - 1, 1);
        }
        // Draw order: text backgrounds, source bands, selection, disabled then enabled breakpoint
        // icons, the cursor, then the text.
        mText.RenderBack(e.Graphics);
        foreach(LineColor lineColor in mLinesColor)
        {
            RectangleF rect=new RectangleF();
            rect.X = mText.CharWidth * 2;
            rect.Y=lineColor.uiStartLine*mText.LineHeight;
            rect.Width=panelASM.Width;
            rect.Height=(lineColor.uiEndLine-lineColor.uiStartLine)*mText.LineHeight;
            e.Graphics.FillRectangle(mBrushBackColor, rect);
        }
        // Equal values mean no selected row was drawn, so no band is filled.
        if (uiFirstSelectedLine != uiLastSelectedLine)
        {
            RectangleF rect=new RectangleF();
            rect.X = mText.CharWidth * 2;
            rect.Y=uiFirstSelectedLine*mText.LineHeight;
            rect.Width=panelASM.Width;
            rect.Height=(uiLastSelectedLine-uiFirstSelectedLine)*mText.LineHeight;
            e.Graphics.FillRectangle(mBrush, rect);
        }
        foreach(Point breakPosition in listBreakPointDisable)
            e.Graphics.DrawImageUnscaled(mBmpDisableBreak, breakPosition);
        foreach(Point breakPosition in listBreakPointEnable)
            e.Graphics.DrawImageUnscaled(mBmpEnableBreak, breakPosition);
        // A value still equal to the sentinel count means no cursor row is in view.
        if (uiCursorLine != uiLineCount)
            e.Graphics.DrawImageUnscaled(mBmpCursor, 4, (int)(uiCursorLine * mText.LineHeight + (mText.LineHeight - mBmpCursor.Height) / 2));
        mText.RenderText(e.Graphics);
    }
    #endregion

    /// <summary>
    /// REG command: field 1 is the shown text and field 2 the decimal register index kept as its
    /// tag; an index that does not parse leaves the text untagged.
    /// </summary>
    void PrintREG(string[] _sParams)
    {
        RegisterIndex regIndex = new RegisterIndex();
        try
        {
            regIndex.uiRegIndex = Convert.ToUInt32(_sParams[2]);
            mText.PrintWithTag(regIndex, _sParams[1], Color.DarkOrchid);
        }
        catch (Exception)
        {
            mText.PrintWithTag(ToolTipTypeTag.ToolTip_None, _sParams[1], Color.DarkOrchid);
        }
    }
    /// <summary>
    /// MEM command: the fields are text, decimal address and decimal size; the tag's endian flag is
    /// set when the disassembler reports little-endian. Numbers that do not parse fall back to
    /// untagged text.
    /// </summary>
    void PrintMEM(string[] _sParams)
    {
        AddrRegion memZone = new AddrRegion();
        try
        {
            memZone.uiAddr = Convert.ToUInt32(_sParams[2]);
            memZone.uiSize = Convert.ToUInt32(_sParams[3]);
            memZone.bEndian = mCPU.GetDiasm().GetEndiannessType() == EndiannessTypes.LittleEndian;
            mText.PrintWithTag(memZone, _sParams[1], Color.Black);
        }
        catch (Exception)
        {
            mText.PrintWithTag(ToolTipTypeTag.ToolTip_None, _sParams[1], Color.Black);
        }
    }
    /// <summary>
    /// LINK command: the fields are text and decimal address; a label at that address replaces the
    /// text, otherwise the text is tagged with the address.
    /// </summary>
    void PrintLINK(string[] _sParams)
    {
        UInt32 uiAddr=Convert.ToUInt32(_sParams[2]);
        string sLabel=mMap.GetLabel(uiAddr);
        if(sLabel!=null)
            mText.PrintWithTag(ToolTipTypeTag.ToolTip_Label, sLabel, Color.Blue);
        else
        {
            LinkToPos posLink=new LinkToPos();
            posLink.uiLinkToPos = Convert.ToUInt32(_sParams[2]);
            mText.PrintWithTag(posLink,_sParams[1], Color.Black);
        }
    }
    /// <summary>
    /// Splits the text on "?!?": even parts are plain text, with the first holding the mnemonic and
    /// the start of the operand, and odd parts are commands split on "{^}". For example "move
    /// ?!?REG{^}d0{^}0?!?,d1" gives "move ", a REG command showing d0 for register 0, and ",d1".
    /// </summary>
    private void PrintFormatedOpcode(string _sOpcode)
    {
        string[] asOpcodeParts = _sOpcode.Trim().Split(new string[]{"?!?"},StringSplitOptions.None);

        if(mOpcodeCommands==null)
        {
            mOpcodeCommands=new CommandInfo[]
            {
                new CommandInfo("REG",3,PrintREG),
                new CommandInfo("MEM",4,PrintMEM),
                new CommandInfo("LINK",3,PrintLINK),
            };
        }
        for(int i=0;i<asOpcodeParts.Length;i++)
        {
            if((i&1)==1)
            {
                string[] asOpcodeParams=asOpcodeParts[i].Split(new string[]{"{^}"},StringSplitOptions.None);
                foreach(CommandInfo commandInfo in mOpcodeCommands)
                {
                    // A command runs only when both its keyword and field count match; a command
                    // with no match prints nothing.
                    if(commandInfo.ParamCount==asOpcodeParams.Length && commandInfo.Keyword==asOpcodeParams[0].Trim().ToUpper())
                    {
                        commandInfo.Execute(asOpcodeParams);
                    }
                }
            }
            else if(i==0)
            {
                // The first part prints like plain opcodes: the mnemonic tagged as opcode, padding
                // to 8, then any operand text.
                string[] asOpcodeParams=asOpcodeParts[i].Trim().Split(' ');
                mText.Print("  ");
                mText.PrintWithTag(ToolTipTypeTag.ToolTip_Opcode, asOpcodeParams[0], Color.Brown);
                if (asOpcodeParams[0].Length >= 8)
                    mText.Print(" ");
                else
                {
                    StringBuilder sbPadding = new StringBuilder(8);
                    for (int j = asOpcodeParams[0].Length; j < 8; j++)
                    {
                        sbPadding.Append(" ");
                    }
                    mText.Print(sbPadding.ToString());
                }
                if (asOpcodeParams.Length > 1)
                {
                    for(int j=2;j<asOpcodeParams.Length;j++)
                        asOpcodeParams[1] += " " + asOpcodeParams[j];
                    asOpcodeParams = new string[] { asOpcodeParams[0], asOpcodeParams[1] };
                    mText.Print(asOpcodeParams[1], Color.Black, Color.White);
                }
            }
            else
                mText.Print(asOpcodeParts[i], Color.Black, Color.White);
        }
    }

    #region position management
    /// <summary>
    /// Moves up _uiCount rows. Inside an item the row index drops; at row 0 it steps back past
    /// SubCode bytes to the previous item and lands on that item's last row. It stops at address 0,
    /// row 0.
    /// </summary>
    private void MoveLineUp(ref UInt32 _uiPos, ref UInt32 _uiLine, UInt32 _uiCount)
    {
        for (UInt32 idx = 0; idx < _uiCount; idx++)
        {
            if (_uiLine != 0)
                _uiLine -= 1;
            else
            {
                if (_uiPos == 0)
                    break;
                _uiPos -= 1;
                // Address 0 is never skipped, even when it is mapped as SubCode.
                while (_uiPos > 0 && mMap.GetMapType(_uiPos) == MapTypes.SubCode)
                    _uiPos -= 1;
                _uiLine = GetLineCountByPos(_uiPos) - 1;
            }
        }
    }

    /// <summary>
    /// Moves down _uiCount rows, going to row 0 of the next address that is not SubCode after an
    /// item's last row. A position past _uiMaxPos, or past _uiMaxLine at _uiMaxPos, is clamped to
    /// that pair, both before each step and after the loop.
    /// </summary>
    private void MoveLineDown(ref UInt32 _uiPos, ref UInt32 _uiLine, UInt32 _uiMaxPos, UInt32 _uiMaxLine, UInt32 _uiCount)
    {
        for (UInt32 idx = 0; idx < _uiCount; idx++)
        {
            if (_uiPos > _uiMaxPos)
            {
                _uiPos = _uiMaxPos;
                _uiLine = _uiMaxLine;
                return;
            }
            else if (_uiPos == _uiMaxPos && _uiLine > _uiMaxLine)
            {
                _uiLine = _uiMaxLine;
                return;
            }
            // For example, in an item of 5 rows, row 4 moves to row 0 of the next item and row 2
            // moves to row 3.
            UInt32 uiLineCount = GetLineCountByPos(_uiPos);
            _uiLine++;
            if (_uiLine >= uiLineCount)
            {
                _uiLine = 0;
                _uiPos++;
                while (_uiPos < mBus.GetSize() && mMap.GetMapType(_uiPos) == MapTypes.SubCode)
                    _uiPos++;
            }
        }
        if (_uiPos > _uiMaxPos)
        {
            _uiPos = _uiMaxPos;
            _uiLine = _uiMaxLine;
        }
        else if (_uiPos == _uiMaxPos && _uiLine > _uiMaxLine)
            _uiLine = _uiMaxLine;
    }
    #endregion
    #region code transform
    private PrintTagText[] PrintOperand(string _sWord)
    {
        List<PrintTagText> aTextTags = new List<PrintTagText>(5);

        int iCursor = 0;
        int iRestCopy = 0;
        for (; iCursor < _sWord.Length; iCursor++)
        {
            // At least four more characters must follow to start a marker; a marker that is never
            // closed stays in the plain text.
            if (_sWord[iCursor] == '~' && iCursor + 4 < _sWord.Length && _sWord[iCursor + 1] == '~')
            {
                int iStartLabel = iCursor;
                iCursor += 2;
                for (; iCursor < _sWord.Length && TextParserUtil.IsHexDigit(_sWord[iCursor]); iCursor++) ;
                if (iCursor + 1 < _sWord.Length && _sWord[iCursor] == '~' && _sWord[iCursor + 1] == '~')
                {
                    int iEndLabel = iCursor + 2;
                    if ((iStartLabel - iRestCopy) > 0)
                        aTextTags.Add(new PrintTagText(ToolTipTypeTag.ToolTip_None, _sWord.Substring(iRestCopy, iStartLabel - iRestCopy), Color.Black, Color.White));
                    // The label address sits between the two "~~" pairs; for example
                    // "~~FF10~~(a0)" looks up 0xFF10 and keeps "(a0)" as plain text.
                    string sLabel = _sWord.Substring(iStartLabel + 2, iEndLabel - iStartLabel - 4);
                    if (sLabel.Length > 0)
                    {
                        UInt32 uiLabel = Convert.ToUInt32(sLabel, 16);
                        aTextTags.Add(new PrintTagText(ToolTipTypeTag.ToolTip_Label, mMap.GetLabel(uiLabel), Color.Blue, Color.White));
                    }
                    iRestCopy = iEndLabel;
                }
            }
            else if (_sWord[iCursor] == '@' && iCursor + 4 < _sWord.Length && _sWord[iCursor + 1] == '@')
            {
                int iMemZone = iCursor;
                iCursor += 2;
                for (; iCursor < _sWord.Length && _sWord[iCursor] != '@'; iCursor++) ;
                if (iCursor + 1 < _sWord.Length && _sWord[iCursor] == '@' && _sWord[iCursor + 1] == '@')
                {
                    int iEndMemZone = iCursor + 2;
                    if ((iMemZone - iRestCopy) > 0)
                        aTextTags.Add(new PrintTagText(ToolTipTypeTag.ToolTip_None, _sWord.Substring(iRestCopy, iMemZone - iRestCopy), Color.Black, Color.White));
                    // For example "@@$10,10,2,1@@" gives text $10, address 0x10, size 2 and a true
                    // endian flag; any other field count drops the marker.
                    string[] asMemZone = _sWord.Substring(iMemZone + 2, iEndMemZone - iMemZone - 4).Split(',');
                    if (asMemZone.Length == 4)
                    {
                        AddrRegion memZone = new AddrRegion();
                        memZone.uiAddr = Convert.ToUInt32(asMemZone[1], 16);
                        memZone.uiSize = Convert.ToUInt32(asMemZone[2], 16);
                        memZone.bEndian = Convert.ToUInt32(asMemZone[3], 16) != 0;
                        string sLabel=mMap.GetLabel(memZone.uiAddr);
                        if (sLabel!=null)
                            aTextTags.Add(new PrintTagText(ToolTipTypeTag.ToolTip_Label, sLabel, Color.Blue, Color.White));
                        else
                            aTextTags.Add(new PrintTagText(memZone, asMemZone[0], Color.Black, Color.White));
                    }
                    iRestCopy = iEndMemZone;
                }
            }
        }
        if ((_sWord.Length - iRestCopy) > 0)
            aTextTags.Add(new PrintTagText(ToolTipTypeTag.ToolTip_None, _sWord.Substring(iRestCopy, _sWord.Length - iRestCopy), Color.Black, Color.White));
        return aTextTags.ToArray();
    }

    /// <summary>
    /// Orders anchor and end so that start comes first, by address and then by row when the
    /// addresses match, then tests whether the row lies between them inclusive. Example: anchor
    /// (0x100, 2) and end (0xF0, 0) swap, so (0x100, 3) is outside and (0xF0, 5) is inside.
    /// </summary>
    private bool IsInsideSelection(UInt32 uiCurrentPos, UInt32 uiCurrentLine)
    {
        UInt32 uiSelectionStartPos = muiSelectedPos;
        UInt32 uiSelectionStartLine = muiSelectedLine;
        UInt32 uiSelectionEndPos = muiSelectedEndPos;
        UInt32 uiSelectionEndLine = muiSelectedEndLine;
        if (uiSelectionStartPos == uiSelectionEndPos && uiSelectionStartLine > uiSelectionEndLine)
        {
            UInt32 line = uiSelectionStartLine;
            uiSelectionStartLine = uiSelectionEndLine;
            uiSelectionEndLine = line;
        }
        else if(uiSelectionStartPos>uiSelectionEndPos)
        {
            UInt32 line = uiSelectionStartLine;
            uiSelectionStartLine = uiSelectionEndLine;
            uiSelectionEndLine = line;
            UInt32 pos = uiSelectionStartPos;
            uiSelectionStartPos = uiSelectionEndPos;
            uiSelectionEndPos = pos;
        }

        if (uiCurrentPos < uiSelectionStartPos || uiCurrentPos > uiSelectionEndPos)
            return false;
        if (uiCurrentPos == uiSelectionStartPos && uiCurrentLine < uiSelectionStartLine)
            return false;
        if (uiCurrentPos == uiSelectionEndPos && uiCurrentLine > uiSelectionEndLine)
            return false;
        return true;
    }

    /// <summary>
    /// Drops the first _uiLineCount newline-ended lines: "a\nb\nc" with 2 returns "c", and a count
    /// beyond the lines returns an empty string. Null stays null.
    /// </summary>
    private string SkipCommentLine(string _sComment, uint _uiLineCount)
    {
        if (_sComment == null)
            return null;
        int i = 0;
        for (uint uiIndexLine = 0; uiIndexLine < _uiLineCount; uiIndexLine++)
        {
            for (; i < _sComment.Length && _sComment[i] != '\n'; i++) ;
            if (i < _sComment.Length)
                i++;
        }
        return _sComment.Substring(i);
    }

    /// <summary>
    /// Splits off the first line into _sFirstLine without its '\n' and returns the remainder.
    /// </summary>
    private string CopyCommentLine(out string _sFirstLine, string _sComment)
    {
        if (_sComment == null)
        {
            _sFirstLine = null;
            return null;
        }
        // Without a newline the whole text becomes the first line and the remainder is empty.
        int i = 0;
        for (; i < _sComment.Length && _sComment[i] != '\n'; i++) ;
        _sFirstLine = _sComment.Substring(0, i);
        if (i < _sComment.Length)
            i++;
        return _sComment.Substring(i);
    }

    /// <summary>
    /// Rows of an item: its instruction row, plus its comment rows, one row for a label, and its
    /// source rows when they are shown. For example 2 source rows, 1 comment row and a label give
    /// 5.
    /// </summary>
    private UInt32 GetLineCountByPos(UInt32 _uiAddress)
    {
        SourceRegion region;
        UInt32 uiLineCountSrc=0;
        if (mShowSrc && mSrc!=null && mSrc.GetSrcRegion(mCPU, _uiAddress, out region))
            uiLineCountSrc=region.EndLine-region.StartLine;
        return 1+mMap.GetCommentLineCount(_uiAddress)+((mMap.GetLabel(_uiAddress)!=null)?1u:0u)+uiLineCountSrc;
    }

    /// <summary>
    /// Address reached by stepping one item per visible row minus one from the view top, with at
    /// least one step. It treats every item as a single row and serves the visibility tests.
    /// </summary>
    private UInt32 GetLastLinePos()
    {
        int line = (int) (panelASM.Height/mText.LineHeight);
        line=(line<2?2:line)-1;
        UInt32 uiLinePos = muiViewPos;
        for (int idx = 0; idx < line; idx++)
        {
            if(uiLinePos>=mBus.GetSize())
                break;
            uiLinePos ++;
            while (uiLinePos< mBus.GetSize() && mMap.GetMapType(uiLinePos) == MapTypes.SubCode)
                uiLinePos ++;
        }
        return uiLinePos;
    }

    /// <summary>
    /// Counts the items, skipping SubCode bytes, between the view top and the address, stopping at
    /// the end of the bus.
    /// </summary>
    private UInt32 GetLineNumber(UInt32 _uiAddress)
    {
            UInt32 uiLine = 0;
            UInt32 uiLinePos = muiViewPos;
            while (uiLinePos<mBus.GetSize() && uiLinePos < _uiAddress)
            {
                uiLine ++;
                uiLinePos ++;
                while (uiLinePos < mBus.GetSize() && mMap.GetMapType(uiLinePos) == MapTypes.SubCode)
                    uiLinePos ++;
            }
            return uiLine;
}

    /// <summary>
    /// The anchor jumps to the running address and the selection collapses. If that address is
    /// outside the view range, the view restarts up to four items earlier, or fewer near address 0.
    /// The anchor row becomes the item's last row, its instruction row.
    /// </summary>
    private void RefreshDebugCursor()
    {
        UInt32 uiLastLinePos = GetLastLinePos();
        muiSelectedPos=muiDebugCursorPos=mCPU.GetRegisters().GetRunningAddr();
        if (muiViewPos<=muiDebugCursorPos && muiDebugCursorPos<=uiLastLinePos)
            muiSelectedLine = GetLineCountByPos(muiDebugCursorPos) - 1;
        else
        {
            muiViewPos = muiDebugCursorPos;
            muiSelectedLine = 4;
            for (uint idx = 0; idx < muiSelectedLine; idx++)
            {
                if (muiViewPos <= 0)
                {
                    muiSelectedLine = idx;
                    break;
                }
                muiViewPos--;
                while (muiViewPos > 0 && mMap.GetMapType(muiViewPos) == MapTypes.SubCode)
                    muiViewPos--;
            }
            muiSelectedLine = GetLineCountByPos(muiDebugCursorPos) - 1;
        }
        muiSelectedEndPos=muiSelectedPos;
        muiSelectedEndLine=muiSelectedLine;
    }

    /// <summary>
    /// If the anchor is above the view, the view jumps to the anchor row. Otherwise the code walks
    /// up from the anchor by at most a page minus one rows: reaching the view top stops the walk
    /// and leaves the view unchanged, else the view lands where the walk ended, which puts the
    /// anchor near the bottom.
    /// </summary>
    public void FocusSelectedLine()
    {
        if (muiSelectedPos<muiViewPos || (muiViewPos==muiSelectedPos && muiSelectedLine < muiViewLine))
        {
            muiViewPos = muiSelectedPos;
            muiViewLine = muiSelectedLine;
        }
        else
        {
            uint LineMax = (uint)(panelASM.Height/mText.LineHeight);
            if (LineMax > 1)LineMax--;
            UInt32 uiLinePos = muiSelectedPos;
            UInt32 uiLine = muiSelectedLine;
            for (uint idx = 0; idx < LineMax; idx++)
            {
                if ((muiViewPos == uiLinePos)  && (muiViewLine == uiLine))
                    break;
                MoveLineUp(ref uiLinePos, ref uiLine, 1);
            }
            muiViewPos = uiLinePos;
            muiViewLine = uiLine;
        }
    }
    #endregion
    #region MENU EVENTS

    /// <summary>
    /// The map-type items act only on the anchor address and then repaint.
    /// </summary>
    void codeToolStripMenuItem_Click(object sender, EventArgs e)
    {
        mMap.SetMapType(muiSelectedPos, MapTypes.Code);
        panelASM.Invalidate();
    }
    void byteToolStripMenuItem_Click(object sender, EventArgs e)
    {
        mMap.SetMapType(muiSelectedPos, MapTypes.Data8);
        panelASM.Invalidate();
    }
    void wordToolStripMenuItem_Click(object sender, EventArgs e)
    {
        mMap.SetMapType(muiSelectedPos, MapTypes.Data16);
        panelASM.Invalidate();
    }
    void longToolStripMenuItem_Click(object sender, EventArgs e)
    {
        mMap.SetMapType(muiSelectedPos, MapTypes.Data32);
        panelASM.Invalidate();
    }
    void aSCIIStringToolStripMenuItem_Click(object sender, EventArgs e)
    {
        mMap.SetMapType(muiSelectedPos, MapTypes.DataAscii);
        panelASM.Invalidate();
    }
    void unknownToolStripMenuItem_Click(object sender, EventArgs e)
    {
        mMap.SetMapType(muiSelectedPos, MapTypes.Unknow);
        panelASM.Invalidate();
    }

    /// <summary>
    /// Same scroll rule as RefreshDebugCursor, applied to the anchor; the anchor row becomes the
    /// item's last row.
    /// </summary>
    private void FocusSelectedPos()
    {
        UInt32 uiLastLinePos = GetLastLinePos();
        if (muiViewPos <= muiSelectedPos && muiSelectedPos <= uiLastLinePos)
            muiSelectedLine = GetLineCountByPos(muiSelectedPos) - 1;
        else
        {
            muiViewPos = muiSelectedPos;
            muiSelectedLine = 4;
            for (uint idx = 0; idx < muiSelectedLine; idx++)
            {
                if (muiViewPos <= 0)
                {
                    muiSelectedLine = idx;
                    break;
                }
                muiViewPos--;
                while (muiViewPos > 0 && mMap.GetMapType(muiViewPos) == MapTypes.SubCode)
                    muiViewPos--;
            }
            muiSelectedLine = GetLineCountByPos(muiSelectedPos) - 1;
        }
        panelASM.Invalidate();
    }

    /// <summary>
    /// Goto collapses the selection onto the chosen position.
    /// </summary>
    void gotoToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (mGoto.ShowDialog(this)==DialogResult.OK)
        {
            muiSelectedEndPos=muiSelectedPos=mGoto.Position;
            FocusSelectedPos();
        }
    }

    void commentToolStripMenuItem_Click(object sender, EventArgs e)
    {
        mComment.Comment=mMap.GetComment(muiSelectedPos);
        if (mComment.ShowDialog(this)==DialogResult.OK)
        {
            // A comment of only whitespace removes the comment at the anchor.
            if (mComment.Comment.Trim()=="")
                mMap.SetComment(muiSelectedPos,null);
            else
                mMap.SetComment(muiSelectedPos,mComment.Comment);
            panelASM.Invalidate();
        }
    }

    /// <summary>
    /// Exclusive end for the hex view: the opcode size for code, 2 for Data16, 4 for Data32 and 1
    /// for any other type.
    /// </summary>
    void viewInHexEditorToolStripMenuItem_Click(object sender, EventArgs e)
    {
        UInt32 uiSelectEnd = muiSelectedPos;
        switch (mMap.GetMapType(muiSelectedPos))
        {
            case MapTypes.Code:
            {
                uiSelectEnd += mDisasm.GetOpcodeSize(mBus, muiSelectedPos, mMap.GetFlags(muiSelectedPos));
                break;
            }
            case MapTypes.Data16:
            {
                uiSelectEnd += 2;
                break;
            }
            case MapTypes.Data32:
            {
                uiSelectEnd += 4;
                break;
            }
            default:
            {
                ++uiSelectEnd;
                break;
            }
        }
        mParentControl.SetFocusHex(mBus, muiSelectedPos, uiSelectEnd);
    }
    /// <summary>
    /// Finds the clicked item's index and flips that flag bit at the anchor; index 2, for example,
    /// XORs 0b100.
    /// </summary>
    void flagMapToolStripMenuItem_Click(object sender, EventArgs e)
    {
        int iFlagIdx = -1;
        for(int idx=0 ; idx < mFlagMenuItem.Length ; ++idx)
        {
            if(mFlagMenuItem[idx]==sender)
            {
                iFlagIdx=idx;
                break;
            }
        }
        if(iFlagIdx!=-1)
        {
            mMap.SetFlags(muiSelectedPos, mMap.GetFlags(muiSelectedPos) ^ (uint) (1<<iFlagIdx));
        }
    }

    /// <summary>
    /// Only while stopped: selects the instruction row at the cursor address and scrolls to it.
    /// </summary>
    void toolStripShowStatement_Click(object sender, EventArgs e)
    {
        if (Emulator.Console.IsNeedBreak())
        {
            muiSelectedEndPos = muiSelectedPos = muiDebugCursorPos;
            muiSelectedEndLine = muiSelectedLine = GetLineCountByPos(muiSelectedPos) - 1;
            FocusSelectedPos();
        }
    }

    void toolStripStepIn_Click(object sender, EventArgs e)
    {
        StepIn();
    }

    void toolStripStepOver_Click(object sender, EventArgs e)
    {
        StepOver();
    }

    void toolStripStepOut_Click(object sender, EventArgs e)
    {
        StepOut();
    }
    #endregion

    #region Access ASM
    /// <summary>
    /// Tags for plain words: mouse move records them, and only Label changes the pointer and acts
    /// on a click.
    /// </summary>
    private enum ToolTipTypeTag
    {
        ToolTip_None,
        ToolTip_Opcode,
        ToolTip_Addr,
        ToolTip_Label,
        ToolTip_LabelDef
    }
    private void panelASM_MouseEnter(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Reads the tag under the pointer. A label gets a hand cursor and its word is kept; a memory
    /// region prepares a hex tooltip and the hex-view link; a register shows its name and value
    /// only while stopped. The tooltip is redrawn only when its text changes.
    /// </summary>
    void panelASM_MouseMove(object sender, MouseEventArgs e)
    {
        object tag = mText.GetTag(e.Location);
        Cursor cursor = Cursors.Default;
        string sToolTip = null;
        mbLinkViewHex = false;
        if (tag != null)
        {
            if (tag is ToolTipTypeTag)
            {
                mCurrentTag=(ToolTipTypeTag) tag;
                mCurrentWord = mText.GetWord(e.Location);
                if (mCurrentTag == ToolTipTypeTag.ToolTip_Label)
                {
                    cursor = Cursors.Hand;
                }
            }
            else
            if (tag is AddrRegion)
            {
                AddrRegion region = (AddrRegion)tag;
                sToolTip = region.uiAddr.ToString();
                mToolTip.SelectStart = region.uiAddr;
                mToolTip.SelectEnd = region.uiAddr + Math.Max(region.uiSize-1, 0);
                mToolTip.IsBigEndian = region.bEndian;
                mToolTip.ShowString = false;
                mbLinkViewHex = true;
                cursor = Cursors.Hand;
            }
            else if(tag is RegisterIndex)
            {
                RegisterIndex regPos=(RegisterIndex) tag;
                if (Emulator.Console.IsNeedBreak())
                {
                    mToolTip.ShowString=true;
                    sToolTip = mToolTip.Text = " " + mCPU.GetRegisters().GetRegisterName((int)regPos.uiRegIndex) + ": " + mCPU.GetRegisters().GetRegisterValue((int)regPos.uiRegIndex) + " ";
                }
            }
        }
        else
        {
            mCurrentWord = null;
            mCurrentTag = ToolTipTypeTag.ToolTip_None;
        }
        panelASM.Cursor = cursor;

        if (sToolTip != mToolTip.GetToolTip(panelASM))
        {
            if (sToolTip != null)
                mToolTip.Show(sToolTip, panelASM, new Point(e.Location.X + 20, e.Location.Y));
            else
                mToolTip.Hide( panelASM);
        }
    }

    /// <summary>
    /// A label click looks up the word and selects that address's instruction row, where
    /// uint.MaxValue means not found. A memory region armed by the last move opens in the hex
    /// editor, with SelectEnd plus one as the exclusive end.
    /// </summary>
    void panelASM_Click(object sender, EventArgs e)
    {
        switch (mCurrentTag)
        {
            case ToolTipTypeTag.ToolTip_Label :
            {
                uint uiLabelAddr = mMap.FindLabel(mCurrentWord);
                if (uiLabelAddr!=uint.MaxValue)
                {
                    muiSelectedEndPos = muiSelectedPos = uiLabelAddr;
                    muiSelectedEndLine = muiSelectedLine = GetLineCountByPos(muiSelectedPos) - 1;
                    FocusSelectedPos();
                }
                break;
            }
        }
        if (mbLinkViewHex)
            mParentControl.SetFocusHex(mBus, mToolTip.SelectStart, mToolTip.SelectEnd + 1);
    }
    private void panelASM_MouseLeave(object sender, EventArgs e)
    {
    }
    #endregion

    /// <summary>
    /// Row counts change with this flag, so the view row is clamped to the new last row of its
    /// item.
    /// </summary>
    private void toolStripButtonToggleCode_Click(object sender, EventArgs e)
    {
        mShowSrc = !mShowSrc;
        if(muiViewLine>=GetLineCountByPos(muiViewPos))
            muiViewLine=GetLineCountByPos(muiViewPos)-1;
        panelASM.Invalidate();
    }

    private ToolStripMenuItem[] mDumpMenuItem=null;
    /// <summary>
    /// The dump submenu is rebuilt on each opening from the disassembler's formats and hidden when
    /// there are none. Flag items are checked from the anchor's flag bits, bit i for item i, so
    /// flags 0b101 check items 0 and 2.
    /// </summary>
    private void contextMenuASM_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        Emulator.Console.ClearSound();
        bool bHasDump = mDisasm.GetDumpFormatCount() != 0;
        this.dumpToolStripMenuItem.Visible = bHasDump;
        if (bHasDump)
        {
            uint dumpCount=mDisasm.GetDumpFormatCount();
            dumpToolStripMenuItem.DropDownItems.Clear();
            mDumpMenuItem = new ToolStripMenuItem[dumpCount];
            for(uint idx=0;idx<dumpCount;idx++)
            {
                mDumpMenuItem[idx] = new ToolStripMenuItem();
                mDumpMenuItem[idx].Text = mDisasm.GetDumpFormatName(idx);
                mDumpMenuItem[idx].Click += new EventHandler(DumpMenuItem_Click);
                dumpToolStripMenuItem.DropDownItems.Add(mDumpMenuItem[idx]);
            }
        }
        if (mFlagMenuItem != null)
        {
            UInt32 uiFlags=mMap.GetFlags(muiSelectedPos);
            for (int idx = 0; idx < mFlagMenuItem.Length; ++idx)
            {
                mFlagMenuItem[idx].Checked = (uiFlags & 1u) != 0;
                uiFlags>>=1;
            }
        }
        
    }

    /// <summary>
    /// Dumps the range from anchor to end as stored, without reordering them, in the chosen format.
    /// </summary>
    void DumpMenuItem_Click(object sender, EventArgs e)
    {
        int iDumpIndex = -1;
        for (int idx = 0; idx < mDumpMenuItem.Length; idx++)
        {
            if (mDumpMenuItem[idx] == sender)
            {
                iDumpIndex = idx;
                break;
            }
        }
        if (iDumpIndex != -1 && iDumpIndex < mDisasm.GetDumpFormatCount())
        {
            SaveFileDialog dialog=new SaveFileDialog();
            dialog.Filter = "ASM files (*.asm)|*.asm|All Files (*.*)|*.*";
            dialog.FilterIndex = 0;
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                mDisasm.DumpFormat((uint)iDumpIndex, mBus, muiSelectedPos, muiSelectedEndPos, dialog.FileName);
        }
    }

    private void openMapButton_Click(object sender, EventArgs e)
    {
        OpenFileDialog dialog=new OpenFileDialog();
        dialog.Filter = "Map files (*.map)|*.map|All Files (*.*)|*.*";
        dialog.FilterIndex = 0;
        dialog.RestoreDirectory = true;
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            // Loads with the same false argument the constructor uses, then repaints.
            mMap.Load(dialog.FileName, false);
            panelASM.Invalidate();
        }
    }

    private void saveMapButton_Click(object sender, EventArgs e)
    {
        SaveFileDialog dialog=new SaveFileDialog();
        dialog.Filter = "Map files (*.map)|*.map|All Files (*.*)|*.*";
        dialog.FilterIndex = 0;
        dialog.RestoreDirectory = true;
        // Saves to the chosen path; Quit still writes its own per-ROM path.
        if (dialog.ShowDialog(this) == DialogResult.OK)
            mMap.Save(dialog.FileName);
    }

    private void clearMapButton_Click(object sender, EventArgs e)
    {
        // Clearing asks first and repaints only on Yes.
        if (MessageBox.Show("Are your sure you want clear the mapping?", "Question...", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
        {
            mMap.Clear();
            panelASM.Invalidate();
        }
    }

    private void renameToolStripMenuItem_Click(object sender, EventArgs e)
    {
        mLabel.Label=mMap.GetLabel(muiSelectedPos);
        if (mLabel.ShowDialog(this)==DialogResult.OK)
        {
            // A whitespace-only label removes the label, which also removes the label row from the
            // item.
            if (mLabel.Label.Trim()=="")
                mMap.SetLabel(muiSelectedPos,null);
            else
                mMap.SetLabel(muiSelectedPos,mLabel.Label);
            panelASM.Invalidate();
        }
    }

    private void findToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // The find dialog drives the form through DiasmForm, set in the constructor; the panel
        // repaints on OK.
        if (mFind.ShowDialog(this) == DialogResult.OK)
            panelASM.Invalidate();
    }
}
}
