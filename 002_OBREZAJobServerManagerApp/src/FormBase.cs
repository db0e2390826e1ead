using System;
using System.Windows.Forms;
using OBREZA.JobServer.Abstract;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// Base of the main window, of every MDI child and of the dialogs that work on one job server.
    /// It holds the server the form is bound to, builds the caption, and carries the state that
    /// the shared exception handler (Handle) sets.
    /// </summary>
    public abstract class FormBase : Form
    {
        #region Fields

        protected OBREZA.JobServer.Api.JobServer _jobServer;

        /// <summary>
        /// The cached info of _jobServer, set in the constructor.
        /// </summary>
        protected ServerInfoEx _serverInfo;

        /// <summary>
        /// False while the derived OnLoad and the first OnActivated after it run; true from the
        /// end of that activation on.
        /// </summary>
        protected bool _formHasFinishedLoading;

        private bool _loaded;

        private bool _activatedBeforeLoad;

        private string _windowTitle;

        private string _windowTitleDetail;

        private bool _closed;

        #endregion

        #region Constructors

        protected FormBase()
        {
        }

        /// <summary>
        /// The server must be connected, because its info is read from ServerConnections.
        /// </summary>
        protected FormBase(OBREZA.JobServer.Api.JobServer jobServer)
        {
            _jobServer = jobServer;
            if (jobServer != null)
            {
                _serverInfo = Program.ServerConnections.GetServerInfo(jobServer);
            }
        }

        #endregion

        #region Properties

        public OBREZA.JobServer.Api.JobServer JobServer => _jobServer;

        /// <summary>
        /// The name of what the form shows, used in error titles when a call names no type.
        /// </summary>
        public abstract string FormEntityCaption { get; }

        /// <summary>
        /// Whether an exception that nothing handled closes this form.
        /// </summary>
        public virtual bool CloseFormOnUnhandledException => true;

        /// <summary>
        /// False means the form could not load and must not be shown.
        /// </summary>
        public bool OkToShow { get; protected set; } = true;

        public bool EncounteredAuthOrConnectError { get; set; }

        public bool EncounteredFatalError { get; set; }

        public string WindowTitle
        {
            get { return _windowTitle; }
            set
            {
                _windowTitle = value;
                ApplyWindowTitle();
            }
        }

        /// <summary>
        /// Shown after the title, e.g. the name of the job being edited.
        /// </summary>
        public string WindowTitleDetail
        {
            get { return _windowTitleDetail; }
            set
            {
                _windowTitleDetail = value;
                ApplyWindowTitle();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Closes the form unless it refuses; returns false when it stayed open.
        /// </summary>
        public virtual bool CloseIfUserAllows()
        {
            Close();
            return _closed;
        }

        /// <summary>
        /// Called by Handle when the entity is locked by someone else.
        /// </summary>
        public virtual void OnEntityError(ConflictException ex, ExAction action, string type = null, string name = null)
        {
            Utils.ShowError(ex.Message, ErrorTitle(action, type));
        }

        /// <summary>
        /// For example "Edit Job Definition"; with no type the form's entity caption is used.
        /// </summary>
        public string ErrorTitle(ExAction action, string type)
        {
            return (action.Text(true) + " " + (type ?? FormEntityCaption)).Trim();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Derived forms call this from their own UpdateControls. The caption is applied again
        /// here, because some forms set WindowTitle before InitializeComponent sets Text.
        /// </summary>
        protected virtual void UpdateControls()
        {
            ApplyWindowTitle();
        }

        private void ApplyWindowTitle()
        {
            if (_windowTitle == null)
            {
                return;
            }
            var text = _windowTitle;
            if (!string.IsNullOrWhiteSpace(_windowTitleDetail))
            {
                text += " - " + _windowTitleDetail;
            }
            if (!string.IsNullOrWhiteSpace(_serverInfo?.RootName))
            {
                text += " (" + _serverInfo.RootName + ")";
            }
            Text = text;
        }

        protected override void OnLoad(EventArgs e)
        {
            _loaded = true;
            base.OnLoad(e);
            ApplyWindowTitle();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (_loaded)
            {
                _formHasFinishedLoading = true;
            }
            else
            {
                _activatedBeforeLoad = true;
            }
        }

        /// <summary>
        /// Mono activates a maximized MDI child before loading it; that activation is repeated
        /// once the form has loaded, so the first activation always finds the form loaded.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (_activatedBeforeLoad && !_formHasFinishedLoading)
            {
                OnActivated(EventArgs.Empty);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _closed = true;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Lets another instance of the program bring this window to the front through the
        /// form's own message handling (see SingleInstance).
        /// </summary>
        internal void ReceiveMessage(int msg)
        {
            var message = Message.Create(Handle, msg, IntPtr.Zero, IntPtr.Zero);
            WndProc(ref message);
        }

        #endregion
    }
}
