using System;
using System.Windows.Forms;

namespace DialogDesignerEditor
{
    /// <summary>
    /// 
    /// The DLGEditorContainer class notably implements the focus EventHandling.
    /// 
    /// Notes: design pattern of event handling: do not overload "OnGotFocus" / "OnLostFocus".
    ///        Indeed, because of embedding navigation mechanism, monitoring event Enter, Leave is more relevant.
    ///        Moreover, we check that the focus is not moved inside the container following an event LostFocus 
    ///        using the re-entrant timer technique.
    /// </summary>
    class DLGEditorContainer : Panel
    {
        //====================================
        // Data members

        private Timer _lostFocusTimer;
        /// <summary>
        /// Stays true across a LostFocus that is followed by a GotFocus within the timer interval,
        /// so the host sees one continuous edition session.
        /// </summary>
        private bool _activated = false;    // true if edition has been activated, and not yet deactivated


        //====================================
        // Events
        // Why not using events of Panel directly ? these events may be redefined / call order may depend on the parent windows 
        /// <summary> occurs when the container enters edition mode </summary>
        public event System.EventHandler EditorGotFocus;
        /// <summary> occurs when the container exits edition mode </summary>
        public event System.EventHandler EditorLostFocus;


        //====================================
        // Constructor and initialization

        public DLGEditorContainer()
        {
            // A WinForms timer ticks on the UI thread, so the tick never races with the focus
            // handlers.
            _lostFocusTimer = new Timer();
            _lostFocusTimer.Tick += new System.EventHandler(this._timer_Tick);
            // Grace period of 20 ms: a LostFocus is only reported if no child of the container
            // gets focus within this delay.
            _lostFocusTimer.Interval = 20;
            
            // Initiatialise the container of the editor so that every child of the 
            // editor fires the gotfocus / lostfocus events of the container
            this.ControlAdded += new System.Windows.Forms.ControlEventHandler(DLGEditorContainer_ControlAdded);
            // Children added later are registered through this handler, so nested controls and
            // toolstrips are tracked at any depth.
            this.ControlRemoved += new System.Windows.Forms.ControlEventHandler(DLGEditorContainer_ControlRemoved);
            this.GotFocus += new System.EventHandler(DLGEditorContainer_GotFocus);
            this.LostFocus += new System.EventHandler(DLGEditorContainer_LostFocus);
            // Enter is routed to the same handler as GotFocus because embedded navigation may
            // raise Enter without a GotFocus on the container.
            this.Enter += new System.EventHandler(DLGEditorContainer_GotFocus);
        }

        /// <summary> Focus timer callback </summary> 
        void _timer_Tick(object sender, System.EventArgs e)
        {
            // Stopped first so the tick fires once per lost-focus burst; the timer is restarted
            // only by another LostFocus.
            _lostFocusTimer.Stop();

            // Cleared before raising the event so the next GotFocus raises EditorGotFocus again.
            _activated = false;
            if (EditorLostFocus != null)
            {
                EditorLostFocus(this, null);
            }
        }


        //=================================
        // Implementation

        private void RegisterControl(Control iControl)
        {
            // If we have a sub container, wander in the containt to register all sub controls as well
            foreach (Control c in iControl.Controls)
            {
                // Children are registered before the parent; every level gets the same handlers so
                // focus moving between nested controls is caught.
                RegisterControl(c);
            }
            // Tool bar management
            if (iControl is ToolStrip)
            {
                ToolStrip toolstrip = (ToolStrip)iControl;
                foreach (ToolStripItem item in toolstrip.Items)
                {
                    // Toolstrip items are not controls, so they get a MouseDown hook instead of
                    // focus events.
                    RegisterItem(item);
                }
                toolstrip.ItemAdded += new ToolStripItemEventHandler(toolStrip_ItemAdded);
                toolstrip.ItemRemoved += new ToolStripItemEventHandler(toolStrip_ItemRemoved);
            }
            else
            {
                // Toolstrips are not watched for ControlAdded; their content changes arrive
                // through ItemAdded and ItemRemoved.
                iControl.ControlAdded += new ControlEventHandler(DLGEditorContainer_ControlAdded);
                iControl.ControlRemoved += new ControlEventHandler(DLGEditorContainer_ControlRemoved);
            }
            iControl.GotFocus += new EventHandler(DLGEditorContainer_GotFocus);
            iControl.LostFocus += new EventHandler(DLGEditorContainer_LostFocus);
            iControl.Enter += new EventHandler(DLGEditorContainer_GotFocus); // for embedded navigation
        }

        /// <summary>
        /// Mirror of RegisterControl; removing a handler that was never added has no effect, so the
        /// unconditional removals below are harmless for toolstrips.
        /// </summary>
        private void UnRegisterControl(Control iControl)
        {
            // Goes inside a sub container if any
            foreach (Control c in iControl.Controls)
            {
                UnRegisterControl(c);
            }
            // Tool bar management
            if (iControl is ToolStrip)
            {
                ToolStrip toolstrip = (ToolStrip)iControl;
                foreach (ToolStripItem item in toolstrip.Items)
                {
                    UnRegisterItem(item);
                }
                toolstrip.ItemAdded -= new ToolStripItemEventHandler(toolStrip_ItemAdded);
                toolstrip.ItemRemoved -= new ToolStripItemEventHandler(toolStrip_ItemRemoved);
            }

            iControl.ControlAdded -= new ControlEventHandler(DLGEditorContainer_ControlAdded);
            iControl.ControlRemoved -= new ControlEventHandler(DLGEditorContainer_ControlRemoved);
            iControl.GotFocus -= new EventHandler(DLGEditorContainer_GotFocus);
            iControl.LostFocus -= new EventHandler(DLGEditorContainer_LostFocus);
            iControl.Enter -= new EventHandler(DLGEditorContainer_GotFocus);
        }

        private void RegisterItem(ToolStripItem iItem)
        {
            // To take care of the focus
            iItem.MouseDown += new MouseEventHandler(Item_MouseDown);
        }

        private void UnRegisterItem(ToolStripItem iItem)
        {
            iItem.MouseDown -= new MouseEventHandler(Item_MouseDown);
        }

        /******************************************************************
         * Utilities : editor mode
         ******************************************************************/
        void DLGEditorContainer_ControlAdded(object sender, ControlEventArgs e)
        {
            RegisterControl(e.Control);
        }

        void DLGEditorContainer_ControlRemoved(object sender, ControlEventArgs e)
        {
            UnRegisterControl(e.Control);
        }

        /// <summary>
        /// A GotFocus that arrives while the timer is pending cancels the pending lost-focus
        /// report, so a move between two children raises nothing.
        /// </summary>
        void DLGEditorContainer_GotFocus(object sender, EventArgs e)
        {
            // the combined effect is that we received a LostFocus and a GotFocus, in this order
            _lostFocusTimer.Stop();

            // Repeated GotFocus and Enter events inside one session raise EditorGotFocus only
            // once.
            if (_activated)
                return;
            _activated = true;

            if (EditorGotFocus != null)
                EditorGotFocus(this, null);
        }

        /// <summary>
        /// Each LostFocus restarts the 20 ms delay rather than reporting at once; a following
        /// GotFocus stops it.
        /// </summary>
        void DLGEditorContainer_LostFocus(object sender, EventArgs e)
        {
            _lostFocusTimer.Stop();
            _lostFocusTimer.Start();
        }

        void toolStrip_ItemAdded(object sender, ToolStripItemEventArgs e)
        {
            RegisterItem(e.Item);
        }

        void toolStrip_ItemRemoved(object sender, ToolStripItemEventArgs e)
        {
            UnRegisterItem(e.Item);
        }

        /// <summary>
        /// Clicking a toolstrip item does not move focus to the toolstrip, so focus is given to the
        /// owner so that the container's GotFocus handler sees the activity.
        /// </summary>
        void Item_MouseDown(object sender, MouseEventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            // because of toolstrip bogus for seamless navigation
            item.Owner.Focus();
        }
    }
}
