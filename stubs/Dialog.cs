// STAND-IN for the outside design framework (namespaces com.dassault_systemes.dsxdev.codegen.*),
// which no registry serves. Only what src/ uses, written from its callers; see README.md.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.dassault_systemes.dsxdev.codegen.Infra;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.ComponentModel;
using com.dassault_systemes.dsxdev.codegen.Infra.Tools;
using com.dassault_systemes.dsxdev.codegen.Dialog.Interfaces;

namespace com.dassault_systemes.dsxdev.codegen.Dialog.Interfaces
{
    /// <summary> Lets the host add items to the context menu of a dialog control </summary>
    public interface DLGIContextMenuEvents
    {
        void OnContextMenuOpening(string iSelectedObjectType, out ToolStripItem[] oItems);
        void OnContextMenuItemClicked(ToolStripMenuItem iItem);
    }

    /// <summary> How the dialog designer works </summary>
    public class DLGDialogConfiguration
    {
        public bool UseCodeGeneration { get; set; }
        public bool UseSimulation { get; set; }
        public string DefinitionsPath { get; set; }
    }
}

namespace com.dassault_systemes.dsxdev.codegen.Dialog.Designer
{
    /// <summary> Creates and opens dialogs </summary>
    public class DLGDialogFactory : VSDIExtensionFactory
    {
        private VSDServiceProvider _serviceProvider;

        /// <summary> Keeps the engine's services </summary>
        public void InitExtension(VSDServiceProvider iServiceProvider)
        {
            _serviceProvider = iServiceProvider;
        }

        /// <summary> A new empty dialog named after the document's title </summary>
        public VSDModelObject CreateNewInstanceForStandAloneApp(VSDIEngineDocumentInfo iDocumentInfo)
        {
            VSDModelObject dialog = new VSDModelObject(VSDModelObjectType.VSD_OBJECT);
            dialog.SetAttribute("Name", iDocumentInfo.FileTitle);
            return dialog;
        }

        /// <summary> A document that shows the model; throws unless the licence is full </summary>
        public VSDIExtensionDocument OpenInstance(VSDModelObject iModel, VSDIEngineServiceProvider iEngine)
        {
            VSDICustoSwitcherService licence = _serviceProvider == null ? null
                : (VSDICustoSwitcherService)_serviceProvider.GetService(typeof(VSDICustoSwitcherService));
            if (licence == null || licence.GetAuthorizationLevelSwitcher() != VSDAddinAuthorizationLevel.VSD_LIC_AUTH_FULL)
                throw new UnauthorizedAccessException("The dialog designer is not licensed");
            return new DLGDialogDocument(this, iModel, iEngine);
        }

        /// <summary> The id under which dialogs are saved </summary>
        public string GetXMLNodeId()
        {
            return "DialogDesigner";
        }
    }

    /// <summary> An opened dialog </summary>
    public class DLGDialogDocument : VSDIExtensionDocument
    {
        private DLGDialogFactory _factory;
        private DLGDesignController _designController;

        public DLGDialogDocument(DLGDialogFactory iFactory, VSDModelObject iModel, VSDIEngineServiceProvider iEngine)
        {
            _factory = iFactory;
            _designController = new DLGDesignController(iEngine);
            _designController.Reload(iModel);
        }

        /// <summary> The design controller </summary>
        public VSDIExtensionDesignController GetDesignView()
        {
            return _designController;
        }
        /// <summary> Shows a copy of the model; null throws </summary>
        public void Reload(VSDModelObject iModel, VSDReloadCause iCause)
        {
            _designController.Reload(iModel);
        }
        /// <summary> A copy of the shown model </summary>
        public VSDModelObject Save()
        {
            return DLGDesignController.Copy(_designController._dialog);
        }
        /// <summary> The factory that opened the document </summary>
        public VSDIExtensionFactory GetFactory()
        {
            return _factory;
        }
    }

    /// <summary>
    /// Shows a dialog on its design surface and edits it; also the properties, toolbox and
    /// command user of the engine.
    /// </summary>
    public class DLGDesignController : VSDIExtensionDesignController, VSDIExtensionPropertiesUser, VSDIExtensionToolboxUser, VSDIExtensionCommandUser
    {
        //====================================
        // Data members

        /// <summary> The kinds of control, in toolbox order </summary>
        private static readonly string[] Kinds = { "PushButton", "Label", "Editor", "CheckButton" };

        internal VSDModelObject _dialog;
        private VSDIEngineServiceProvider _engine;
        private Panel _surface;
        private VSDIEnginePropertiesController _propertiesController;
        private VSDIEngineToolboxChange _toolboxController;
        private string _pendingKind;    // kind picked in the toolbox and not placed yet
        private object _selection;      // the selected control's properties, null for none

        public DLGDesignController(VSDIEngineServiceProvider iEngine)
        {
            _engine = iEngine;
            _surface = new Panel();
            _surface.Size = new Size(400, 300);
            _surface.BackColor = Color.White;
            _surface.MouseDown += new MouseEventHandler(Surface_MouseDown);
        }

        /// <summary> The controller itself </summary>
        public DLGDesignController DesignController
        {
            get { return this; }
        }

        internal static VSDModelObject Copy(VSDModelObject iModel)
        {
            return VSDModelObjectPersistence.Deserialize(VSDModelObjectPersistence.Serialize(iModel));
        }

        /// <summary> Shows a copy of the model; null throws </summary>
        internal void Reload(VSDModelObject iModel)
        {
            if (iModel == null)
                throw new ArgumentNullException("iModel");
            _dialog = Copy(iModel);
            Redraw();
            Select(null);
        }

        private void Redraw()
        {
            while (_surface.Controls.Count > 0)
                _surface.Controls[0].Dispose();
            foreach (var property in _dialog._properties)
            {
                VSDModelObject model = property.Value;
                string type = model.GetAttribute("Type");
                Control control = type == "Label" ? new Label() : type == "Editor" ? new TextBox()
                    : type == "CheckButton" ? (Control)new CheckBox() : new Button();
                control.Text = model.GetAttribute("Title");
                control.AutoSize = true;
                control.Location = new Point(int.Parse(model.GetAttribute("X")), int.Parse(model.GetAttribute("Y")));
                control.Tag = property.Key;
                control.MouseDown += new MouseEventHandler(Control_MouseDown);
                _surface.Controls.Add(control);
            }
        }

        private void ModelChanged()
        {
            ((VSDIEngineEditorController)_engine.GetVSDService(typeof(VSDIEngineEditorController))).OnModelChanged(this);
        }

        /// <summary> Selects the named control, none for null, and shows it in the properties </summary>
        private void Select(string iName)
        {
            _selection = iName == null ? null : new DLGControlProperties(this, iName);
            if (_propertiesController != null)
                _propertiesController.OnSelectionChanged(_selection == null ? new VSDSelectedObjects()
                    : new VSDSelectedObjects(_selection));
        }

        //====================================
        // Mouse on the design surface

        /// <summary> A left click places the picked kind of control </summary>
        private void Surface_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || _pendingKind == null)
                return;
            int number = 1;
            while (_dialog.GetProperty(_pendingKind + number) != null)
                number++;
            string name = _pendingKind + number;
            VSDModelObject control = new VSDModelObject(VSDModelObjectType.VSD_OBJECT);
            control.SetAttribute("Type", _pendingKind);
            control.SetAttribute("Title", name);
            control.SetAttribute("X", e.X.ToString());
            control.SetAttribute("Y", e.Y.ToString());
            _dialog.SetProperty(name, control);
            _pendingKind = null;
            Redraw();
            if (_toolboxController != null)
                _toolboxController.ClearToolboxSelection();
            Select(name);
            ModelChanged();
        }

        /// <summary> A left click selects the control, a right click opens the host's menu </summary>
        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            Control control = (Control)sender;
            string name = (string)control.Tag;
            if (e.Button == MouseButtons.Left)
                Select(name);
            if (e.Button != MouseButtons.Right)
                return;
            DLGIContextMenuEvents events = (DLGIContextMenuEvents)_engine.GetVSDService(typeof(DLGIContextMenuEvents));
            ToolStripItem[] items = null;
            if (events != null)
                events.OnContextMenuOpening(_dialog.GetProperty(name).GetAttribute("Type"), out items);
            if (items == null || items.Length == 0)
                return;
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.AddRange(items);
            menu.ItemClicked += (s, a) => events.OnContextMenuItemClicked(a.ClickedItem as ToolStripMenuItem);
            menu.Show(control, e.Location);
        }

        //====================================
        // Property edits

        internal string GetAttribute(string iControl, string iAttribute)
        {
            return _dialog.GetProperty(iControl).GetAttribute(iAttribute);
        }

        internal void SetAttribute(string iControl, string iAttribute, string iValue)
        {
            _dialog.GetProperty(iControl).SetAttribute(iAttribute, iValue);
            Redraw();
            ModelChanged();
        }

        /// <summary> Renames a control; an empty name or another control's is refused </summary>
        internal bool Rename(string iOldName, string iNewName)
        {
            string error = string.IsNullOrEmpty(iNewName) ? "A control needs a name"
                : iNewName != iOldName && _dialog.GetProperty(iNewName) != null ? "Another control is named " + iNewName
                : null;
            if (error != null)
            {
                ((VSDIMessaging)_engine.GetVSDService(typeof(VSDIMessaging))).ThrowError(error);
                return false;
            }
            int i = _dialog._properties.FindIndex(p => p.Key == iOldName);
            _dialog._properties[i] = new KeyValuePair<string, VSDModelObject>(iNewName, _dialog._properties[i].Value);
            Redraw();
            ModelChanged();
            return true;
        }

        //====================================
        // VSDIExtensionDesignController

        /// <summary> The design surface </summary>
        public Control GetDesignView()
        {
            return _surface;
        }
        public VSDIExtensionPropertiesUser GetPropertiesUser()
        {
            return this;
        }
        public VSDIExtensionToolboxUser GetToolboxUser()
        {
            return this;
        }
        public VSDIExtensionCommandUser GetCommandUser()
        {
            return this;
        }

        //====================================
        // Properties, toolbox and command user

        public void SetChangeSelectionRcv(VSDIEnginePropertiesController iController)
        {
            _propertiesController = iController;
        }
        /// <summary> Makes what the properties window shows the selection </summary>
        public void SelectionChanged(object iSelectedObject)
        {
            _selection = iSelectedObject;
        }
        public void SetToolboxController(VSDIEngineToolboxChange iController)
        {
            _toolboxController = iController;
        }
        /// <summary> One item per kind of control </summary>
        public VSDToolboxItem[] GetToolboxItems()
        {
            return Array.ConvertAll(Kinds, k => new VSDToolboxItem(k, new VSDDataObject(k)));
        }
        /// <summary> Picks the item's kind for the next click, none for null; no kind throws </summary>
        public void ToolboxSelectionChanged(VSDDataObject iItem)
        {
            if (iItem != null && Array.IndexOf(Kinds, iItem.Kind) < 0)
                throw new ArgumentException("The toolbox item names no kind of control: " + iItem.Kind);
            _pendingKind = iItem == null ? null : iItem.Kind;
        }
        /// <summary> Drops a picked kind that was not placed </summary>
        public void Cancel()
        {
            _pendingKind = null;
            if (_toolboxController != null)
                _toolboxController.ClearToolboxSelection();
        }
    }

    /// <summary> What the properties window shows of a selected control </summary>
    public class DLGControlProperties
    {
        private DLGDesignController _controller;
        private string _name;

        internal DLGControlProperties(DLGDesignController iController, string iName)
        {
            _controller = iController;
            _name = iName;
        }

        public string Name
        {
            get { return _name; }
            set { if (_controller.Rename(_name, value)) _name = value; }
        }
        public string Title
        {
            get { return _controller.GetAttribute(_name, "Title"); }
            set { _controller.SetAttribute(_name, "Title", value); }
        }
        public int X
        {
            get { return int.Parse(_controller.GetAttribute(_name, "X")); }
            set { _controller.SetAttribute(_name, "X", value.ToString()); }
        }
        public int Y
        {
            get { return int.Parse(_controller.GetAttribute(_name, "Y")); }
            set { _controller.SetAttribute(_name, "Y", value.ToString()); }
        }
    }
}
