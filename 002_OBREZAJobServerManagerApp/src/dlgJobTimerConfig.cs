/*
 * Edits when a job runs: the days, a start time, and an optional repeat every so many minutes up
 * to an end time. The constructor copies the job's current Recurrence into the controls. It then
 * hooks every control's change event to UpdateControls. UpdateControls rebuilds a Recurrence from
 * the controls with FromControls, sets which controls are enabled and shows that Recurrence's
 * description. Accept builds the final Recurrence the same way and rejects a selected-days pattern
 * with no day checked. InitializeComponent creates every control in code and has to run before the
 * constructor reads any of them.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Manager.App.Controls;
using OBREZA.JobServer.Manager.App.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// Sets when the scheduler runs a job: the days, the time of day, and optionally a repeat
    /// every so many minutes until a time. The description below follows the choice; Recurrence
    /// gives it after OK.
    /// </summary>
    public class dlgJobTimerConfig : DialogBase
    {
        private ComboBox cboDays;
        /// <summary>
        /// Seven boxes, Monday first, each with its DayOfWeek in Tag; the constructor and
        /// FromControls cast Tag back to DayOfWeek, so every box here needs one.
        /// </summary>
        private CheckBox[] chkDays;
        private DateTimePicker datStart;
        private NumericUpDown numRepeat;
        private CheckBox chkUntil;
        private DateTimePicker datEnd;
        private Label lblDescription;

        /// <summary>
        /// Set once in the constructor and applied again on every UpdateControls, so no change in
        /// another control re-enables an input.
        /// </summary>
        private readonly bool _readOnly;

        public override string FormEntityCaption => "Schedule";

        public Recurrence Recurrence { get; private set; }

        public dlgJobTimerConfig(OBREZA.JobServer.Api.JobServer jobServer, JobDtoForAddOrUpdate job, ModuleDtoForView trigger, bool readOnly)
            : base(jobServer)
        {
            InitializeComponent();

            WindowTitle = trigger.Caption;
            WindowTitleDetail = job.Name;
            _readOnly = readOnly;
            cboDays.PopulateWithEnumStrings<DayPattern>();

            var recurrence = job.Recurrence;
            // The pattern is selected by its Description text, not by the enum value.
            cboDays.SelectedItem = recurrence.DayPattern.Description();
            foreach (var chk in chkDays)
            {
                // Days can be null, because FromControls fills it only for SelectedDays; null
                // leaves every box unchecked.
                chk.Checked = recurrence.Days?.Contains((DayOfWeek)chk.Tag) ?? false;
            }
            // Only the time of day is kept: today's date is added so the picker gets a DateTime,
            // and FromControls reads back only the hour and minute.
            datStart.Value = DateTime.Today + recurrence.StartTime;
            // NumericUpDown throws when Value is outside Minimum..Maximum, so the stored value is
            // clamped first: 2000 shows as 1440, and -5 shows as 0.
            numRepeat.Value = Math.Max(0, Math.Min(numRepeat.Maximum, recurrence.RepeatEveryMinutes));
            chkUntil.Checked = recurrence.EndTime.HasValue;
            // With no stored end time the picker starts at 23:59, but chkUntil stays unchecked, so
            // that time is not used unless the user ticks the box.
            datEnd.Value = DateTime.Today + (recurrence.EndTime ?? new TimeSpan(23, 59, 0));

            // The handlers are attached only after the controls are filled, so loading does not
            // run UpdateControls once per control; the single call below sets the first state.
            EventHandler changed = (s, e) => UpdateControls();
            cboDays.SelectedIndexChanged += changed;
            datStart.ValueChanged += changed;
            numRepeat.ValueChanged += changed;
            chkUntil.CheckedChanged += changed;
            datEnd.ValueChanged += changed;
            foreach (var chk in chkDays)
            {
                chk.CheckedChanged += changed;
            }

            UpdateControls();
        }

        private Recurrence FromControls()
        {
            // MonThroughSun is passed as the fallback when no pattern is selected. EndTime is set
            // only when Until is ticked and the repeat is above 0, so a repeat of 0 with Until
            // ticked still gives a null EndTime.
            var recurrence = new Recurrence()
            {
                DayPattern = cboDays.GetSelectedValue(DayPattern.MonThroughSun),
                StartTime = new TimeSpan(datStart.Value.Hour, datStart.Value.Minute, 0),
                RepeatEveryMinutes = (int)numRepeat.Value,
                EndTime = chkUntil.Checked && numRepeat.Value > 0 ? new TimeSpan(datEnd.Value.Hour, datEnd.Value.Minute, 0) : (TimeSpan?)null
            };

            // For any other pattern, Days is left as the new Recurrence has it.
            if (recurrence.DayPattern == DayPattern.SelectedDays)
            {
                recurrence.Days = chkDays.Where(x => x.Checked).Select(x => (DayOfWeek)x.Tag).ToList();
            }

            return recurrence;
        }

        /// <summary>
        /// Runs on every control change, so the description always matches the unsaved choices.
        /// </summary>
        protected override void UpdateControls()
        {
            base.UpdateControls();

            var recurrence = FromControls();

            foreach (var chk in chkDays)
            {
                chk.Enabled = !_readOnly && recurrence.DayPattern == DayPattern.SelectedDays;
            }
            cboDays.Enabled = datStart.Enabled = numRepeat.Enabled = btnOk.Enabled = !_readOnly;
            // Until only means something when the job repeats, which matches the EndTime rule in
            // FromControls.
            chkUntil.Enabled = !_readOnly && numRepeat.Value > 0;
            // This follows chkUntil.Enabled, so setting the repeat back to 0 disables the end
            // picker even when its box stays ticked.
            datEnd.Enabled = chkUntil.Enabled && chkUntil.Checked;

            lblDescription.Text = recurrence.Description();
        }

        protected override bool Accept()
        {
            Recurrence = FromControls();

            // FromControls always fills Days for SelectedDays, so Days is not null here.
            if (Recurrence.DayPattern == DayPattern.SelectedDays && Recurrence.Days.Count == 0)
            {
                Utils.ShowError("Choose at least one day.", Text);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds an up-down picker that shows only hours and minutes to the form and returns it.
        /// </summary>
        private DateTimePicker AddTimePicker(string name, int x, int y)
        {
            var picker = new DateTimePicker()
            {
                CustomFormat = "HH:mm",
                Format = DateTimePickerFormat.Custom,
                Location = new Point(x, y),
                Name = name,
                ShowUpDown = true,
                Width = 70
            };
            Controls.Add(picker);
            return picker;
        }

        private void InitializeComponent()
        {
            AddLabel("Run on:", 12, 15);
            this.cboDays = new ComboBox();
            this.cboDays.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboDays.Location = new Point(100, 12);
            this.cboDays.Name = "cboDays";
            this.cboDays.Width = 200;
            Controls.Add(this.cboDays);

            // Monday to Sunday
            this.chkDays = new[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday }
                .Select((day, i) => new CheckBox()
                {
                    AutoSize = true,
                    Location = new Point(100 + i * 52, 42),
                    Name = "chk" + day,
                    Tag = day,
                    Text = day.ToString().Substring(0, 3)
                }).ToArray();
            Controls.AddRange(this.chkDays);

            AddLabel("At:", 12, 75);
            this.datStart = AddTimePicker("datStart", 100, 72);

            AddLabel("Repeat every:", 12, 105);
            this.numRepeat = new NumericUpDown();
            this.numRepeat.Location = new Point(100, 102);
            this.numRepeat.Maximum = 1440;
            this.numRepeat.Name = "numRepeat";
            this.numRepeat.Width = 70;
            Controls.Add(this.numRepeat);
            AddLabel("minutes (0: once a day)", 176, 105);

            this.chkUntil = new CheckBox();
            this.chkUntil.AutoSize = true;
            this.chkUntil.Location = new Point(12, 133);
            this.chkUntil.Name = "chkUntil";
            this.chkUntil.Text = "Until:";
            Controls.Add(this.chkUntil);
            this.datEnd = AddTimePicker("datEnd", 100, 132);

            this.lblDescription = AddLabel("", 12, 168, 456);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Height = 36;

            SetClientSize(480, 255);
        }
    }
}
