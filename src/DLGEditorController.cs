/*
 * Builds a stand-alone dialog editor and offers it to a host through DLGIEditor. The constructor
 * sets up the engine's services, a design surface, toolbox and properties panes, and then a
 * DLGFileHandler that serializes the design document and keeps its undo states. The host mounts
 * the panel by its handle and loads content with Load, LoadModel or NewFile. It receives model
 * changes, focus changes, failures and context-menu requests through the listener given to
 * SetListener. The engine calls back through the interfaces implemented here, chiefly
 * OnModelChanged, which saves only after a load has set the initialized flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.CodeModel;
using com.dassault_systemes.dsxdev.codegen.Infra.Tools;
using com.dassault_systemes.dsxdev.codegen.EditorUIComponents;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.ComponentModel;
using com.dassault_systemes.dsxdev.codegen.Dialog.Interfaces;
using com.dassault_systemes.dsxdev.codegen.Dialog.Designer;

namespace DialogDesignerEditor
{
    /// <summary>
    /// 
    /// Given concatenation and (option) DefinitionsPath, creates Dialog Editor
    /// 
    /// </summary>
    public class DLGEditorController : DLGIEditor, VSDIEnginePropertiesController, VSDIEngineToolboxChange, VSDIEngineServiceProvider, VSDIEngineEditorController, VSDIMessaging, DLGIContextMenuEvents
    {
        /// <summary>
        /// These three are assigned by GetDesignSurface during construction and are not reassigned
        /// afterwards.
        /// </summary>
        private System.Windows.Forms.Control	    _designSurface;
        private VSDIExtensionDesignController	    _designController;
        private VSDIExtensionDocument               _designDocument;

        private DLGEditorContainer                  _mainPanel;
        private SplitContainer                      _mainSplitter;
        private TabControl                          _toolsTab;
        private VSDToolboxWnd                       _toolbox;
        private VSDPropertiesWnd                    _properties;

        private DLGDialogFactory                    _dialogFactory;

        private string                              _clipboardFormat;

        // new implementation
        private DLGIEditorEvents                    _listener;
        private DLGFileHandler                      _fileHandler;

        private VSDIExtensionPropertiesUser         _propertiesUser = null;
        private VSDIExtensionToolboxUser            _toolboxUser = null;
        private VSDIExtensionCommandUser            _commandUser = null;
        private VSDICustoSwitcherService            _custoSwitcherService;
        private DLGDialogConfiguration              _dialogConfig;

        /// <summary>
        /// Stays false until a Load, LoadModel or NewFile has finished its save. While false,
        /// OnModelChanged skips saving and FileHandler_DocumentChanged skips the listener, so
        /// construction and reloads don't count as edits.
        /// </summary>
        private bool                                initialized = false;

        public DLGEditorController( String iConcatenationPath, String iDefinitionsPath)
        {
            _dialogFactory = new DLGDialogFactory();

            // Init Factory for this controller
            // Prepare the work space information to pass view service provider to the view

            // 1) Concatenation
            string[] concatenation = iConcatenationPath.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            // iConcatenationPath must not be null, since Split is called on it. It is split on
            // semicolons with empty entries dropped, so "A;;B;" yields just the two entries A and
            // B.
            DLGEditorWorkspaceInfo workspace = new DLGEditorWorkspaceInfo(concatenation);

            VSDServiceProvider serviceProvider = new VSDServiceProvider();
            // This provider goes only to the factory's InitExtension. GetVSDService answers its
            // own set of types, and the workspace info is not among them.
            serviceProvider.AddService(typeof(VSDIEngineV5WorkspaceInfo), workspace);

            // 2) licensing
            _custoSwitcherService = new DLGEditorLicenseService();
            // The same license service and configuration instances are also returned by
            // GetVSDService, so both lookup paths see one object each.
            serviceProvider.AddService(typeof(VSDICustoSwitcherService), _custoSwitcherService);

            // 3) other params : using code generation ? using simulation ? where are definitions when they are on the stack ?
            _dialogConfig = new DLGDialogConfiguration();
            _dialogConfig.UseCodeGeneration = false;
            _dialogConfig.UseSimulation = false;
            // A null iDefinitionsPath leaves the configuration's DefinitionsPath at whatever value
            // it starts with.
            if (iDefinitionsPath != null)
            {
                _dialogConfig.DefinitionsPath = iDefinitionsPath;
            }

            serviceProvider.AddService(typeof(DLGDialogConfiguration), _dialogConfig);

                        
            // 4) we now have the service provider
            // Create a driver to create view
            _dialogFactory.InitExtension( serviceProvider );


            //---------------------------
            // Init the UI components & objects to which we associate our views 

            // A: main form, general components
            _mainPanel = new DLGEditorContainer();
            _mainPanel.Dock = DockStyle.Fill;
            // Layout is suspended while the splitter, tabs and panes are added and resumed once
            // all are hosted, so the panel lays out once.
            _mainPanel.SuspendLayout();

            // The container raises these after its own Enter and LostFocus handling, which waits
            // on a short timer. They reach the listener only if one is set.
            _mainPanel.EditorGotFocus += new System.EventHandler(_mainPanel_EditorGotFocus);
            _mainPanel.EditorLostFocus += new System.EventHandler(_mainPanel_EditorLostFocus);

            _mainSplitter = new SplitContainer();
            _mainSplitter.Dock = DockStyle.Fill;
            _mainSplitter.FixedPanel = FixedPanel.Panel2; // only the right panel will be resized by user
            _mainSplitter.Width = 300;
            _mainPanel.Controls.Add(_mainSplitter);

            _toolsTab = new TabControl();
            _toolsTab.Dock = DockStyle.Fill;
            TabPage toolboxPage = new TabPage("Toolbox");
            TabPage propertiesPage = new TabPage("Properties");
            _toolsTab.TabPages.Add(toolboxPage);
            _toolsTab.TabPages.Add(propertiesPage);

            // B: Associated dock ables
            GetDesignSurface();
            // GetDesignSurface must run before this line, because it assigns the _designSurface
            // control that Panel1 hosts.
            _mainSplitter.Panel1.Controls.Add(_designSurface);
            _mainSplitter.Panel1.AutoScroll = true;

            _mainSplitter.Panel2.Controls.Add(_toolsTab);

            // Toolbox
            _toolbox = new VSDToolboxWnd();
            _toolbox.Dock = DockStyle.Fill;
            // A toolbox selection is passed on to the design's toolbox user, if the design
            // supplied one.
            _toolbox.ToolboxSelectionChanged += new ToolboxSelectionHandler(Toolbox_ToolboxSelectionChanged);
            toolboxPage.Controls.Add(_toolbox);

            // Properties
            _properties = new VSDPropertiesWnd();
            _properties.Dock = DockStyle.Fill;
            _properties.SelectedObjectChanged += new EventHandler(PropertiesWnd_SelectedObjectChanged);
            propertiesPage.Controls.Add(_properties);

            _mainSplitter.SplitterDistance = 150;   // resize splits after they hosted a page -- for user new edition window
            _mainSplitter.BackColor = Color.DarkGray;

            _mainPanel.ResumeLayout();

            // InitDesignView must come after the toolbox exists, because it fills _toolbox with
            // the design's items. It must also come after GetDesignSurface, because it reads
            // _designController.
            InitDesignView();

            // The file handler is built last, on the same document. Because initialized is still
            // false, an OnModelChanged callback before the first load does not reach it.
            _fileHandler = new DLGFileHandler(_designDocument);
            _fileHandler.DocumentChanged += new EventHandler(FileHandler_DocumentChanged);

            // GetFormat registers the format name with Windows if it is not known yet and returns
            // its entry; only the name is kept.
            _clipboardFormat = DataFormats.GetFormat("DSxDevCodeGen").Name;
        }

        // Set Focus Container
        void _mainPanel_EditorGotFocus(object sender, EventArgs e)
        {
            if (_listener != null)
            {
                _listener.OnGotFocus();
            }
        }

        // Set Normal Container
        void _mainPanel_EditorLostFocus(object sender, EventArgs e)
        {
            if (_listener != null)
            {
                _listener.OnLostFocus();
            }
        }

        void FileHandler_DocumentChanged(object sender, EventArgs e)
        {
            // DocumentChanged fires on every file handler Save, including the saves that Load,
            // LoadModel and NewFile make while initialized is false. This check keeps those from
            // reaching the listener, and NewFile notifies the listener itself afterwards.
            if (initialized)
            {
                if (_listener != null)
                    _listener.OnModelChanged();
            }
        }



        //==============================================
        // DLGIEditor
        //==============================================

        /// <summary> Implements DLGIEditor </summary> 
        public IntPtr GetMainFramePtr()
        {
            // Reading Handle creates the panel's native window if it has none yet, so the host can
            // parent that window into its own.
            return _mainPanel.Handle;
        }
        /// <summary> Implements DLGIEditor </summary> 
        public String Save()
        {
            // Returns the text of the last save of the file handler, or of the state that Undo or
            // Redo reloaded; not a new serialization.
            return _fileHandler.DocumentCode;
        }
        /// <summary> Implements DLGIEditor </summary> 
        public VSDModelObject SaveModel()
        {
            // Returns only the design document's content node as it stands now, without the
            // metadata wrapper carrying ExtensionName that the text from Save includes.
            return _designDocument.Save();
        }
        /// <summary> Implements DLGIEditor </summary> 
        public void NewFile()
        {
            initialized = false;
            // A separate factory instance builds the default model, titled CodeGen1, like the one
            // GetDesignSurface opened.
            DLGDialogFactory factory = new DLGDialogFactory();
            DLGEditorDocumentInfo documentInfo = new DLGEditorDocumentInfo("CodeGen1");

            VSDModelObject model = factory.CreateNewInstanceForStandAloneApp(documentInfo);

            // The model is reloaded into the document and saved at once, which makes its
            // serialization the current document code and a new undo state.
            _fileHandler.LoadContent(model);
            _fileHandler.Save();
            initialized = true;
            // Unlike Load and LoadModel, NewFile tells the listener that the model changed,
            // because the save above ran while notifications were held back.
            if (_listener != null)
                _listener.OnModelChanged();
        }
        /// <summary> Implements DLGIEditor </summary> 
        public void Load(String iCode)
        {
            initialized = false;
            // iCode must be serialized metadata with a Content property, as produced by Save. The
            // save that follows re-serializes the document, so afterwards DocumentCode is that
            // serialization rather than iCode verbatim.
            _fileHandler.LoadContent(iCode, VSDReloadCause.VSD_IMPORT);
            _fileHandler.Save();
            initialized = true;
        }
        public void LoadModel(VSDModelObject iModelObject)
        {
            initialized = false;
            // The content node is reloaded directly, with no metadata wrapper expected, using the
            // VSD_IMPORT cause.
            _fileHandler.LoadContent(iModelObject);
            _fileHandler.Save();
            initialized = true;
        }
        /// <summary> Implements DLGIEditor </summary> 
        public void Cancel()
        {
            // Has an effect only if the design controller supplied a command user in
            // InitDesignView.
            if (_commandUser != null) _commandUser.Cancel();
        }
        /// <summary> Implements DLGIEditor </summary> 
        public void Undo()
        {
            // Steps back one state in the file handler's ring of up to 50 saved serializations and
            // reloads it. Does nothing at the oldest state or before any save.
            _fileHandler.Undo();
        }
        /// <summary> Implements DLGIEditor </summary> 
        public void Redo()
        {
            // Steps forward only over states left behind by Undo; a Save made after an Undo
            // becomes the newest state.
            _fileHandler.Redo();
        }
        /// <summary> Implements DLGIEditor </summary> 
        public void SetListener(DLGIEditorEvents iListener)
        {
            // Passing null stops all notifications, failure reports and context-menu forwarding,
            // since every use checks for null.
            _listener = iListener;
        }


        //==============================================
        // Methods from Workbench API
        //==============================================

        private void Toolbox_ToolboxSelectionChanged(VSDDataObject item)
        {
            try
            {
                // Exceptions from the design code are caught and sent through ThrowFailure, so
                // they reach the listener as text instead of leaving the event handler.
                if (_toolboxUser != null) _toolboxUser.ToolboxSelectionChanged(item);
            }
            catch (Exception e)
            {
                ThrowFailure(e);
            }
        }

        private void PropertiesWnd_SelectedObjectChanged(object sender, EventArgs e)
        {
            try
            {
                if (_propertiesUser != null)
                {
                    // Expects the sender to be a PropertyGrid; any other sender raises an
                    // InvalidCastException, which the catch below reports as a failure.
                    PropertyGrid pane = (PropertyGrid)sender;
                    _propertiesUser.SelectionChanged(pane.SelectedObject);
                }
            }
            catch (Exception exp)
            {
                ThrowFailure(exp);
            }
        }

        //==============================================
        // Dialog Producer Interfaces
        //==============================================
        private void GetDesignSurface()
        {
            DLGEditorDocumentInfo documentInfo = new DLGEditorDocumentInfo("CodeGen1");

            // Opens a default CodeGen1 model so that a design surface exists before any content is
            // loaded; this controller is passed to the engine as its callback object.
            VSDModelObject model = _dialogFactory.CreateNewInstanceForStandAloneApp(documentInfo);
            _designDocument = _dialogFactory.OpenInstance(model, this);

            VSDIExtensionDesignController designView = _designDocument.GetDesignView();
            // The design controller is read by reflection from a public property named
            // DesignController on the design view's runtime type; the
            // VSDIExtensionDesignController interface does not supply it.
            PropertyInfo p = designView.GetType().GetProperty("DesignController");
            _designController = (VSDIExtensionDesignController)p.GetValue(designView, null);
            _designSurface = _designController.GetDesignView();
        }

        private void InitDesignView()
        {
            // Register the user for event i : selectedObjectProperty and get the propertiesNotify infterface 
            _propertiesUser = _designController.GetPropertiesUser();
            // Each user is optional: when the design controller returns null, that feature stays
            // unconnected, and the null checks elsewhere skip it.
            if (_propertiesUser != null)
            {
                _propertiesUser.SetChangeSelectionRcv(this);
            }
            // Seize toolbox if design requires 
            _toolboxUser = _designController.GetToolboxUser();
            if (_toolboxUser != null)
            {
                // Registers this object as the toolbox controller, then adds each item the design
                // offers; a null item array adds nothing.
                _toolboxUser.SetToolboxController(this);
                // Start to populate toolbox if design requires
                VSDToolboxItem[] items = _toolboxUser.GetToolboxItems();
                if (items != null)
                {
                    foreach (VSDToolboxItem item in items)
                    {
                        _toolbox.AddItem(item);
                    }
                }
            }
            // Get the command callback if supported by the factory
            _commandUser = _designController.GetCommandUser();

        }


        //==============================================
        // VSDIEnginePropertiesController implementation
        //==============================================
        /// <summary> Implements VSDIEnginePropertiesController </summary> 
        /// <param name="iSelectProperties"> Details selected VSDObject(s), including a selected Property </param>
        public void OnSelectionChanged(VSDSelectedObjects iSelectProperties)
        {
            // Called by the properties user registered in InitDesignView; the new selection is
            // handed to the properties pane.
            _properties.ChangeSelection(iSelectProperties);
        }

        /// <summary> Implements VSDIEnginePropertiesController </summary> 
        /// <param name='iContextMenu'> Context menu into which VSD shall insert its own menu </param>
        public void AddPropertiesContextMenu(System.Windows.Forms.ContextMenuStrip iContextMenu)
        {
            // Not yet supported
        }

        //==============================================
        // VSDIEngineToolboxChange implementation
        //==============================================
        /// <summary> Implements VSDIEngineToolboxChange </summary> 
        public void ClearToolboxSelection()
        {
            _toolbox.ClearSelection();
        }
        public void SelectToolboxItem(VSDToolboxItem iItem)
        {
        }

        //==============================================
        // VSDIEngineServiceProvider implementation
        //==============================================
        public object GetVSDService(Type iServiceType)
        {
            // Lookup uses exact Type equality. This object serves the editor controller, messaging
            // and context-menu interfaces, and the stored instances serve the license service and
            // configuration. Any other type, the workspace info included, gets null.
            if (iServiceType == typeof(VSDIEngineEditorController))
                return this;
            else if (iServiceType == typeof(VSDIMessaging))
                return this;
            else if (iServiceType == typeof(VSDICustoSwitcherService))
                return _custoSwitcherService;
            else if (iServiceType == typeof(DLGDialogConfiguration))
                return _dialogConfig;
            else if (iServiceType == typeof(DLGIContextMenuEvents))
                return this;

            return null;
        }

        //==============================================
        // VSDIEngineEditorController and VSDIMessaging implementation
        //==============================================
        /// <summary> Implements VSDIEngineEditorController </summary> 
        public void OnModelChanged(VSDIExtensionController iView)
        {
            if (initialized)
            {
                // Each change the design reports is serialized and pushed as an undo state, and
                // the file handler's DocumentChanged then notifies the listener.
                _fileHandler.Save();
            }
        }
        /// <summary> Implements VSDIEngineEditorController </summary> 
        public void ShowDesignView()
        {
        }
        /// <summary> Implements VSDIEngineEditorController </summary> 
        public void ShowCodeView(VSDUserCode iUserCodeToShow, String iEditorName)
        {
        }
        /// <summary> Implements VSDIEngineEditorController </summary> 
        public void DiscardUndoRedo()
        {
        }
        /// <summary> Implements VSDIMessaging </summary>
        public void ThrowFailure(Exception ex)
        {
            // ex.ToString() includes the exception type, message and stack trace; with no listener
            // set, the failure is dropped.
            if (_listener != null) _listener.OnFailure(ex.ToString());
        }
        /// <summary> Implements VSDIMessaging </summary>
        public void ThrowError(String iMessage)
        {
            if (_listener != null) _listener.OnFailure(iMessage);
        }



        //==============================================
        // DLGIContextMenuEvents implements VSD interface to allow UI extension from host application
        //==============================================
        public void OnContextMenuOpening(string iSelectedObjectType, out System.Windows.Forms.ToolStripItem[] oItems)
        {
            // The out parameter is set to null first, so it has a value when no listener handles
            // the request.
            oItems = null;
            // The listener is asked only if it also implements DLGIContextMenuEvents; the items it
            // returns go straight back to the caller.
            if (_listener != null && _listener is DLGIContextMenuEvents)
            {
                DLGIContextMenuEvents menuListener = (DLGIContextMenuEvents)_listener;
                menuListener.OnContextMenuOpening(iSelectedObjectType, out oItems);
            }
        }
        public void OnContextMenuItemClicked(System.Windows.Forms.ToolStripMenuItem iItem)
        {
            // Clicks are forwarded under the same condition as in OnContextMenuOpening.
            if (_listener != null && _listener is DLGIContextMenuEvents)
            {
                DLGIContextMenuEvents menuListener = (DLGIContextMenuEvents)_listener;
                menuListener.OnContextMenuItemClicked(iItem);
            }
        }
    }    
}
