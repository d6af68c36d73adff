// STAND-IN for the outside design framework (namespaces com.dassault_systemes.dsxdev.codegen.*),
// which no registry serves. Only what src/ uses, written from its callers; see README.md.
using System;
using System.Drawing;
using System.Windows.Forms;
using com.dassault_systemes.dsxdev.codegen.Infra;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.ComponentModel;
using com.dassault_systemes.dsxdev.codegen.Infra.Tools;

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
        public static readonly string[] Kinds = { "PushButton", "Label", "Editor", "CheckButton" };

        internal VSDModelObject _dialog;
        private VSDIEngineServiceProvider _engine;
        private Panel _surface;

        public DLGDesignController(VSDIEngineServiceProvider iEngine)
        {
            _engine = iEngine;
            _surface = new Panel();
            _surface.Size = new Size(400, 300);
            _surface.BackColor = Color.White;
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
                control.Location = new Point(int.Parse(model.GetAttribute("X")), int.Parse(model.GetAttribute("Y")));
                control.Tag = property.Key;
                _surface.Controls.Add(control);
            }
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
        }
        public void SelectionChanged(object iSelectedObject)
        {
        }
        public void SetToolboxController(VSDIEngineToolboxChange iController)
        {
        }
        /// <summary> One item per kind of control </summary>
        public VSDToolboxItem[] GetToolboxItems()
        {
            return Array.ConvertAll(Kinds, k => new VSDToolboxItem(k, new VSDDataObject(k)));
        }
        public void ToolboxSelectionChanged(VSDDataObject iItem)
        {
        }
        public void Cancel()
        {
        }
    }
}
