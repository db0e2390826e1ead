/*
 * A text box edits one job parameter and can hand editing to a pop-up multiline editor. Click,
 * focus entry and text changes each queue ShowPopupEditor through BeginInvoke. ShowPopupEditor
 * copies the text and caret into a new top-most form. The pop-up's key handler commits, cancels,
 * pastes or deletes a word, or opens the macro menu. CommitAndClose writes the result back and
 * disposes the pop-up. While it is open, _popupForm is non-null and blocks another pop-up, and the
 * parameter's caption label is shown italic on a darker background.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Model;
using clipboard = System.Windows.Forms.Clipboard;
using drawing = System.Drawing;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// TextBox for one job parameter. When line breaks are allowed, or wrapping is allowed and the
    /// text is wider than the box, editing moves to a pop-up multiline editor; a password stays in
    /// the box, where it is masked.
    /// </summary>
    public class StringEditor : TextBox, IValueEditor
    {
        /// <summary>
        /// Set by Configure and null before it, so the event handlers check it before reading its
        /// flags.
        /// </summary>
        public ParameterDef _parameterDef;
        /// <summary>
        /// The pop-up's multiline box; it exists only while _popupForm is open, and CommitAndClose
        /// reads its text back.
        /// </summary>
        private TextBox _editor;
        int _editorHeight = 200;
        /// <summary>
        /// Set by Escape so CommitAndClose drops the edit; reset each time the pop-up closes.
        /// </summary>
        private bool _cancelRequested;
        private Form _popupForm;
        /// <summary>
        /// Macros from Configure; when null or empty, Ctrl+3 shows no menu.
        /// </summary>
        private System.Collections.Generic.List<MacroDescriptionDtoForView> _macros;
        public StringEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Height of the pop-up form, at least 40 pixels; setting 10 stores 40.
        /// </summary>
        public int EditorHeight {
            get { return _editorHeight; }
            set { _editorHeight = Math.Max(40, value); }
        }
        /// <summary>
        /// Uses the same test as OnEnter; BeginInvoke runs the pop-up after the click handling has
        /// finished.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (_popupForm != null) return;

            // AllowLineBreak opens the pop-up at any width; with only AllowWrap, text measuring
            // 250 pixels in a 200-pixel box opens it, and text measuring 150 pixels does not.
            bool doit = false;
            if (_parameterDef?.AllowLineBreak ?? false)
                doit = true;
            else if (_parameterDef?.AllowWrap ?? false)
                if (TextRenderer.MeasureText(this.Text, this.Font).Width > this.Width)
                    doit = true;
            if (doit)
                this.BeginInvoke(new Action(() => ShowPopupEditor()));
        }
        /// <summary>
        /// Builds a context menu with one submenu per macro group, both sorted by name; choosing an
        /// item inserts "{{#Name}}" at the caret of the given box. It returns false and shows
        /// nothing when there is no box or no macros.
        /// </summary>
        bool InsertMacro(TextBox textBox)
        {
            if (textBox == null) return false;
            if (_macros == null) return false;
            if (_macros.Count == 0) return false;

            ContextMenu menu = new ContextMenu();
            foreach (string group in _macros.Select(m => m.Group).Distinct().OrderBy(v => v))
            {
                MenuItem groupMenu = new MenuItem( group );
                menu.MenuItems.Add( groupMenu );
                foreach (MacroDescriptionDtoForView dto in _macros.Where(m => m.Group == group).OrderBy(v => v.Name))
                    groupMenu.MenuItems.Add(new MenuItem(dto.Name + " - " + dto.Description,new EventHandler((s,e)=> 
                    {
                        // Replacing Text moves the caret, so it is put back after the insert:
                        // caret 4 plus "{{#X}}" (6 characters) gives 10. Any selected text is
                        // kept, not replaced.
                        int pos = textBox.SelectionStart;
                        string insertText = "{{#" + dto.Name + "}}";
                        textBox.Text = textBox.Text.Insert(textBox.SelectionStart, insertText);
                        textBox.SelectionStart = pos + insertText.Length;
                    })));
            }
            // The caret's position in the text box, so the menu opens at the caret.
            var p = textBox.GetPositionFromCharIndex(textBox.SelectionStart);

            menu.Show(textBox, new drawing.Point(p.X, p.Y));
            return true;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Ctrl+3 opens the macro menu.
            if (e.KeyCode == Keys.D3 && e.Control) InsertMacro(this);
        }
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            if (_popupForm != null) return;
            bool doit = false;

            // If the parameter's defined for linebreaks always show the popup.
            if (_parameterDef?.AllowLineBreak ?? false)
                doit = true;
            else if (_parameterDef?.AllowWrap ?? false)
            {
                // If the data are too long to show, show the popup.
                if (TextRenderer.MeasureText(this.Text, this.Font).Width > this.Width)
                    doit = true;
            }
            if (doit)
                this.BeginInvoke(new Action(() => ShowPopupEditor()));


        }
        /// <summary>
        /// Configure assigns Text before _parameterDef, so on the first Configure the initial value
        /// does not open the pop-up. CommitAndClose writes back while _popupForm is still set, so
        /// the write-back does not reopen it either.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_parameterDef == null) return;
            if (_popupForm != null) return;

            bool doit = false;

            if (_parameterDef.AllowWrap)
            {
                if (TextRenderer.MeasureText(this.Text, this.Font).Width > this.Width)
                    doit = true;
            }
            // Line breaks open the pop-up on every text change, whatever the width.
            if (_parameterDef.AllowLineBreak)
                doit = true;
            if (doit)
                this.BeginInvoke(new Action(() => ShowPopupEditor()));
        }

        private void ShowPopupEditor()
        {
            lock (this)
            {
                // Click, Enter and TextChanged can each queue a call, so later queued calls must
                // do nothing. A multiline pop-up would show a password in clear text.
                if (!this.Visible || _popupForm != null || _parameterDef.IsPassword) return;

                // Without a containing form there is nothing to place the pop-up beside or return
                // focus to.
                if (this.FindForm() == null) return;

                // Return is typed into the box only when line breaks are allowed; otherwise
                // _editor_KeyDown takes it as commit. Tab reaches the key handler, which
                // suppresses it.
                _editor = new TextBox()
                {
                    Multiline = true,
                    AcceptsReturn = _parameterDef?.AllowLineBreak ?? true,
                    AcceptsTab = true,
                    ScrollBars = ScrollBars.Vertical,
                    Dock = DockStyle.Fill,
                    Font = this.Font
                };
                _editor.Text = this.Text;
                _editor.SelectionStart = this.SelectionStart;
                _editor.SelectionLength = 0;

                Panel p = new Panel { Dock = DockStyle.Fill, Padding = new Padding(0) };
                p.Controls.Add(_editor);

                // With no control box, the pop-up closes only through its keys or by losing
                // activation.
                _popupForm = new Form
                {
                    FormBorderStyle = FormBorderStyle.Sizable,
                    Text = _parameterDef.Caption + " - Escape to cancel, tab to accept",
                    ControlBox = false,
                    ShowInTaskbar = false,
                    TopMost = true,
                    StartPosition = FormStartPosition.Manual,
                    Size = new drawing.Size(this.Width + 20, _editorHeight)
                };

                _popupForm.Controls.Add(p);

                _editor.KeyDown += new KeyEventHandler(_editor_KeyDown );

                // Clicking away from the pop-up commits the text; only Escape cancels.
                _popupForm.Deactivate += (s, e) => CommitAndClose();

                // Position it near this control
                var screenPt = this.Parent?.PointToScreen(this.Location) ?? this.PointToScreen(drawing.Point.Empty);
                // The form is 20 pixels wider than the box and shifted 10 left, so it overhangs
                // both sides. A box at screen (300, 500) and 20 high gives a form at (290, 410).
                _popupForm.Location = new drawing.Point(screenPt.X - 10, screenPt.Y + (this.Height/2) - 100);

                SetLabelItalic(true); 

                _popupForm.Show();
                _editor.Focus();
            }
        }
        /// <summary>
        /// Tab commits. Shift+Tab focuses the sibling before this box's parent in the
        /// SplitContainer's Panel2, or the parent itself when it comes first. Plain Tab moves to
        /// the next control on the form.
        /// </summary>
        private void _editor_KeyDown(object s, KeyEventArgs ke)
        {
            if (ke.KeyCode == Keys.Tab)
            {
                ke.SuppressKeyPress = true;
                CommitAndClose();

                if (ke.Shift)
                {
                    if (((SplitContainer)((SplitterPanel)this.Parent?.Parent)?.Parent)?.Panel2?.Controls != null)
                    {
                        Control controlToFocus = null;
                        foreach (Control c in ((SplitContainer)((SplitterPanel)this.Parent.Parent).Parent).Panel2.Controls)
                        {
                            if (c == this.Parent)
                            {
                                if (controlToFocus == null)
                                    controlToFocus = c;
                                break;
                            }
                            controlToFocus = c;
                        }
                        if (controlToFocus != null)
                            controlToFocus.Focus();
                    }
                }
                else
                {
                    this.FindForm()?.SelectNextControl(this, true, true, true, true);
                }
                return;
            }
            else
            if (ke.KeyCode == Keys.Return)
            {
                // With AllowLineBreak unset, the default is true and Return types a line break.
                if (!(_parameterDef?.AllowLineBreak ?? true))
                {
                    ke.SuppressKeyPress = true;
                    CommitAndClose();
                }
            }
            else if (ke.KeyCode == Keys.Escape)
            {
                _cancelRequested = true;
                CommitAndClose();
            }
            else if (ke.Control && ke.KeyCode == Keys.V)
            {// User pressed Ctrl+V
                // Only when line breaks are off is the paste rewritten; "a\r\nb" becomes "a  b"
                // with two spaces. Otherwise the default paste runs.
                if (_parameterDef?.AllowLineBreak == false)
                {
                    ke.SuppressKeyPress = true;
                    if (clipboard.ContainsText())
                    {
                        string txt = clipboard.GetText();
                        txt = txt.Replace("\r", " ").Replace("\n", " ");

                        int insertionPoint = _editor.SelectionStart;
                        _editor.Text = _editor.Text.Insert(insertionPoint, txt);
                        _editor.SelectionStart = insertionPoint + txt.Length; // Move cursor to the end of pasted text
                    }
                }
            }
            else if (ke.Control && ke.KeyCode == Keys.Back)
            { // User pressed Ctrl + Backspace
               ke.SuppressKeyPress = true;

                    // Deletes back to the start of the previous word, trailing whitespace
                    // included. For "foo bar  " with the caret at 9, spaces are skipped to 6 and
                    // the word to 4, so 5 characters go and "foo " is left.
                    int caretPos = _editor.SelectionStart;
                    if (caretPos == 0) return;

                    int start = caretPos - 1;

                    // Skip trailing spaces (if necessary)
                    while (start > 0 && char.IsWhiteSpace(_editor.Text[start])) start--;

                    // Skip full word
                    while (start > 0 && !char.IsWhiteSpace(_editor.Text[start - 1])) start--;

                    // Remove the word
                    _editor.Text = _editor.Text.Remove(start, caretPos - start);

                    // Fix cursor position
                    _editor.SelectionStart = start;
            } else if (ke.Control && ke.KeyCode == Keys.D3)
            {
                // s is the pop-up's box, so the macro menu opens at its caret and inserts there.
                InsertMacro(s as TextBox); // Ctrl-#
            }
        }

        private void CommitAndClose()
        {
            lock (this)
            {
                // _editor is nulled before Hide, so if hiding raises Deactivate, the nested call
                // fails this test and does nothing.
                if (_popupForm != null && _editor != null)
                {
                    if (!_cancelRequested)
                        this.Text = _editor.Text;

                    _editor?.Dispose();
                    _editor = null;

                    _popupForm?.Hide();
                    _popupForm?.Dispose();
                    _popupForm = null;
                    _cancelRequested = false;
                    SetLabelItalic(false);
                }
            }
        }

        /// <summary>
        /// While the pop-up is open, it follows the box's width and moves to just below the box.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_popupForm != null)
            {
                _popupForm.Width = this.Width;
                drawing.Point screenPt = this.Parent.PointToScreen(this.Location);
                _popupForm.Location = new drawing.Point(screenPt.X, screenPt.Y + this.Height);
            }
        }

        /// <summary>
        /// The label's background before the pop-up opened, put back when it closes.
        /// </summary>
        drawing.Color _lastColor = drawing.SystemColors.Window;

        /// <summary>
        /// Finds the caption label in Panel1 of the SplitContainer that holds this box's parent.
        /// The label is the first child, with text equal to the caption, of a Panel1 control. While
        /// the pop-up is open it is italic on a darker background, and it is bold in both states
        /// when the parameter is required.
        /// </summary>
        private void SetLabelItalic( bool italicized )
        {
            Control c = this.Parent;
            if (((SplitContainer)((SplitterPanel)c?.Parent)?.Parent)?.Panel1?.Controls == null)
                return;
            foreach (Control c2 in ((SplitContainer)((SplitterPanel)c.Parent).Parent).Panel1.Controls)
            {
                if (c2.Controls.Count > 0 && c2.Controls[0].Text == _parameterDef.Caption)
                {
                    // The label has a font of its own (ParameterLabel's or one made here); it is
                    // replaced below and then released.
                    var oldFont = c2.Controls[0].Font;
                    if (italicized)
                    {
                        _lastColor = c2.Controls[0].BackColor;
                        c2.Controls[0].BackColor = _lastColor.Darken(0.9f);
                        // The new font is based on the container's font, not the label's own.
                        c2.Controls[0].Font = new drawing.Font(c2.Font, drawing.FontStyle.Italic | ( _parameterDef.IsRequired ? drawing.FontStyle.Bold : drawing.FontStyle.Regular ) );
                    }
                    else
                    {
                        c2.Controls[0].BackColor = _lastColor;
                        c2.Controls[0].Font = new drawing.Font(c2.Font, (_parameterDef.IsRequired ? drawing.FontStyle.Bold : drawing.FontStyle.Regular));
                    }
                    oldFont.Dispose();
                }
            }
        }

        public IValueEditorContainer ValueEditorContainer { get; set; }
        public Control Control => this;
        /// <summary>
        /// Reads the box's text, so while a pop-up is open this is the text from before the edit.
        /// </summary>
        public string Value => this.Text;
        /// <summary>
        /// Passwords keep a single-line masked box and never open the pop-up.
        /// </summary>
        public void Configure(ParameterDef parameterDef, string value, System.Collections.Generic.List<MacroDescriptionDtoForView> macros)
        {
            this.Text = value;
            _parameterDef = parameterDef;
            // A multiline box would show a password in clear text.
            Multiline = !_parameterDef.IsPassword;
            if (_parameterDef.IsPassword) PasswordChar = '*';
            _macros  = macros;
        }
        /// <summary>
        /// One line of the current font.
        /// </summary>
        public int PreferredHeight => Font.Height;
        public bool RequiresFocusRectangle => false;
        public bool SuppressUpDownHandling => false;
        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
