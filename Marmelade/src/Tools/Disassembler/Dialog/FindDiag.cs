using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Marmelade.Core;

namespace Marmelade.Tools.Disassembler.Dialog
{
    /// <summary>
    /// Searches the labels, the comments and the disassembled code of the disassembler's CPU for
    /// a text (any case). On a hit the disassembler goes to the first hit after its selection
    /// (else the first one) and the result list is handed on through OnRefreshResults; with no
    /// hit the dialog says so and stays open.
    /// </summary>
    public partial class FindDiag : Form
    {
        /// <summary>
        /// One hit: its address, what matched (Label, Comment or Code) and the matching text.
        /// </summary>
        public class Instance
        {
            public Instance(UInt32 _uiPosition, string _sType, string _sLine)
            {
                Position = _uiPosition;
                Type = _sType;
                Line = _sLine;
            }
            public UInt32 Position { get; private set; }
            public string Type { get; private set; }
            public string Line { get; private set; }
        }

        public delegate void RefreshResultsDelegate(Instance _SelectInstance);
        public event RefreshResultsDelegate OnRefreshResults;

        private CPUDisassemblerForm mDiasmForm;
        private List<Instance> mLastResults = new List<Instance>();

        public FindDiag()
        {
            InitializeComponent();
        }

        public CPUDisassemblerForm DiasmForm
        {
            set { mDiasmForm = value; }
        }

        public List<Instance> GetLastResults()
        {
            return mLastResults;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtFind.SelectAll();
            txtFind.Focus();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string sText = txtFind.Text.Trim();
            List<Instance> results = (sText.Length > 0) ? Find(sText) : new List<Instance>();
            if (results.Count == 0)
            {
                MessageBox.Show(this, (sText.Length > 0) ? "\"" + sText + "\" was not found." : "Enter a text to find.", "Find", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtFind.SelectAll();
                txtFind.Focus();
                return;
            }

            mLastResults = results;
            UInt32 uiSelectedPos = mDiasmForm.GetSelectedPos();
            Instance select = results.Find(inst => inst.Position > uiSelectedPos);
            if (select == null)
                select = results[0];
            mDiasmForm.SetSelectedPos(select.Position);
            if (OnRefreshResults != null)
                OnRefreshResults(select);
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Hits in address order; at one address the label comes before the comment and the code.
        /// </summary>
        private List<Instance> Find(string _sText)
        {
            CPUMgr cpu = mDiasmForm.GetCPU();
            Core.Memory bus = cpu.GetBusMem();
            MemoryMap map = bus.GetMap();
            List<Instance> results = new List<Instance>();

            UInt32[] auiLabels = new UInt32[map.GetLabelCount()];
            map.FillLabelPosition(auiLabels);
            foreach (UInt32 uiPos in auiLabels)
            {
                string sLabel = map.GetLabel(uiPos);
                if (sLabel != null && sLabel.IndexOf(_sText, StringComparison.OrdinalIgnoreCase) >= 0)
                    results.Add(new Instance(uiPos, "Label", sLabel));
            }

            UInt32[] auiComments = new UInt32[map.GetCommentCount()];
            map.FillCommentPosition(auiComments);
            foreach (UInt32 uiPos in auiComments)
            {
                string sComment = map.GetComment(uiPos);
                if (sComment != null && sComment.IndexOf(_sText, StringComparison.OrdinalIgnoreCase) >= 0)
                    results.Add(new Instance(uiPos, "Comment", sComment.Replace('\n', ' ')));
            }

            UInt32 uiSize = bus.GetSize();
            for (UInt32 uiPos = 0; uiPos < uiSize; uiPos++)
            {
                if (map.GetMapType(uiPos) != MapTypes.Code)
                    continue;
                string sCode = mDiasmForm.GetCode(uiPos);
                if (sCode != null && sCode.IndexOf(_sText, StringComparison.OrdinalIgnoreCase) >= 0)
                    results.Add(new Instance(uiPos, "Code", sCode));
            }

            // OrderBy is stable: the order of the kinds at one address is kept.
            return results.OrderBy(inst => inst.Position).ToList();
        }
    }
}
