using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using ControlLib.Control_Interface;
using MWLib;

namespace ControlLib.ProgramInterfaces
{
    public partial class ProgInterface_3 : Form, iProgram
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the form's components together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabControl tabControlMacroType;
        private System.Windows.Forms.TabPage tabPageText;
        private System.Windows.Forms.TextBox textBoxTextMode;
        private System.Windows.Forms.Label labelTextModeDesc;
        private System.Windows.Forms.TabPage tabPageKeystrokes;
        private System.Windows.Forms.CheckBox chkAdditional;
        private System.Windows.Forms.Button btnRecord;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown numericUpDownDelay;
        private System.Windows.Forms.Button btnRemoveDelays;
        private System.Windows.Forms.CheckBox chkTimeDelays;
        private System.Windows.Forms.CheckBox chkOnScreen;
        private System.Windows.Forms.Panel panelRecPauseRB;
        private System.Windows.Forms.RadioButton rbRecord;
        private System.Windows.Forms.RadioButton rbPause;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label labelRecordstatus;
        private System.Windows.Forms.CheckBox checkBoxMakeBreak;
        private System.Windows.Forms.Label labelKeystrokesDesc;
        private System.Windows.Forms.TabPage tabPageShortcut;
        private System.Windows.Forms.Button buttonBrowseDir;
        private System.Windows.Forms.GroupBox groupBoxURL;
        private System.Windows.Forms.ComboBox comboBoxBrowsers;
        private System.Windows.Forms.Label labelDefBrowser;
        private System.Windows.Forms.RadioButton radioButtonSpecificBrowser;
        private System.Windows.Forms.RadioButton radioButtonDefaultBrowser;
        private System.Windows.Forms.Button buttonBrowseFile;
        private System.Windows.Forms.TextBox textBoxShortcut;
        private System.Windows.Forms.Label labelshortcutDesc;
        private System.Windows.Forms.TabPage tabPageFunction;
        private System.Windows.Forms.Button buttonFunctions;
        private System.Windows.Forms.GroupBox groupBoxFunction;
        private System.Windows.Forms.Panel panelScriptlet;
        private System.Windows.Forms.NumericUpDown numericUpDown6;
        private System.Windows.Forms.NumericUpDown numericUpDown5;
        private System.Windows.Forms.Button btnPaste;
        private System.Windows.Forms.TextBox txtFunctionText2;
        private System.Windows.Forms.Label labelUnit6;
        private System.Windows.Forms.Label lbltitle6;
        private System.Windows.Forms.Label labelUnit5;
        private System.Windows.Forms.Label lbltitle5;
        private System.Windows.Forms.TextBox txtFunctionText;
        private System.Windows.Forms.NumericUpDown numericUpDown4;
        private System.Windows.Forms.NumericUpDown numericUpDown2;
        private System.Windows.Forms.Label labelUnit4;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Label labelUnit3;
        private System.Windows.Forms.Label labelUnit2;
        private System.Windows.Forms.Label labelUnit1;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.NumericUpDown numericUpDown3;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label lbltitle4;
        private System.Windows.Forms.Label lbltitle3;
        private System.Windows.Forms.Label lbltitle2;
        private System.Windows.Forms.Label lbltitle1;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Label labelScrDesc;
        private System.Windows.Forms.Label labelFunctionDesc;
        private System.Windows.Forms.GroupBox groupBoxMacros;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView gridPress;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridView gridRelease;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonDelSelected;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label2;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer2;

        /// <summary>
        /// Builds all controls, with layout suspended until every property and handler is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgInterface_3));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            this.label1 = new System.Windows.Forms.Label();
            this.tabControlMacroType = new System.Windows.Forms.TabControl();
            this.tabPageText = new System.Windows.Forms.TabPage();
            this.textBoxTextMode = new System.Windows.Forms.TextBox();
            this.labelTextModeDesc = new System.Windows.Forms.Label();
            this.tabPageKeystrokes = new System.Windows.Forms.TabPage();
            this.chkAdditional = new System.Windows.Forms.CheckBox();
            this.btnRecord = new System.Windows.Forms.Button();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.numericUpDownDelay = new System.Windows.Forms.NumericUpDown();
            this.btnRemoveDelays = new System.Windows.Forms.Button();
            this.chkTimeDelays = new System.Windows.Forms.CheckBox();
            this.chkOnScreen = new System.Windows.Forms.CheckBox();
            this.panelRecPauseRB = new System.Windows.Forms.Panel();
            this.rbRecord = new System.Windows.Forms.RadioButton();
            this.rbPause = new System.Windows.Forms.RadioButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelRecordstatus = new System.Windows.Forms.Label();
            this.checkBoxMakeBreak = new System.Windows.Forms.CheckBox();
            this.labelKeystrokesDesc = new System.Windows.Forms.Label();
            this.tabPageShortcut = new System.Windows.Forms.TabPage();
            this.buttonBrowseDir = new System.Windows.Forms.Button();
            this.groupBoxURL = new System.Windows.Forms.GroupBox();
            this.comboBoxBrowsers = new System.Windows.Forms.ComboBox();
            this.labelDefBrowser = new System.Windows.Forms.Label();
            this.radioButtonSpecificBrowser = new System.Windows.Forms.RadioButton();
            this.radioButtonDefaultBrowser = new System.Windows.Forms.RadioButton();
            this.buttonBrowseFile = new System.Windows.Forms.Button();
            this.textBoxShortcut = new System.Windows.Forms.TextBox();
            this.labelshortcutDesc = new System.Windows.Forms.Label();
            this.tabPageFunction = new System.Windows.Forms.TabPage();
            this.buttonFunctions = new System.Windows.Forms.Button();
            this.groupBoxFunction = new System.Windows.Forms.GroupBox();
            this.panelScriptlet = new System.Windows.Forms.Panel();
            this.numericUpDown6 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown5 = new System.Windows.Forms.NumericUpDown();
            this.btnPaste = new System.Windows.Forms.Button();
            this.txtFunctionText2 = new System.Windows.Forms.TextBox();
            this.labelUnit6 = new System.Windows.Forms.Label();
            this.lbltitle6 = new System.Windows.Forms.Label();
            this.labelUnit5 = new System.Windows.Forms.Label();
            this.lbltitle5 = new System.Windows.Forms.Label();
            this.txtFunctionText = new System.Windows.Forms.TextBox();
            this.numericUpDown4 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
            this.labelUnit4 = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.labelUnit3 = new System.Windows.Forms.Label();
            this.labelUnit2 = new System.Windows.Forms.Label();
            this.labelUnit1 = new System.Windows.Forms.Label();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.numericUpDown3 = new System.Windows.Forms.NumericUpDown();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.lbltitle4 = new System.Windows.Forms.Label();
            this.lbltitle3 = new System.Windows.Forms.Label();
            this.lbltitle2 = new System.Windows.Forms.Label();
            this.lbltitle1 = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.labelScrDesc = new System.Windows.Forms.Label();
            this.labelFunctionDesc = new System.Windows.Forms.Label();
            this.groupBoxMacros = new System.Windows.Forms.GroupBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.gridPress = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gridRelease = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonDelSelected = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.tabControlMacroType.SuspendLayout();
            this.tabPageText.SuspendLayout();
            this.tabPageKeystrokes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelay)).BeginInit();
            this.panelRecPauseRB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tabPageShortcut.SuspendLayout();
            this.groupBoxURL.SuspendLayout();
            this.tabPageFunction.SuspendLayout();
            this.groupBoxFunction.SuspendLayout();
            this.panelScriptlet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
            this.groupBoxMacros.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridPress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridRelease)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(7, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(0, 13);
            label1.TabIndex = 0;

            tabControlMacroType.Anchor = ((System.Windows.Forms.AnchorStyles)((
                System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right));
            tabControlMacroType.Controls.Add(this.tabPageText);
            tabControlMacroType.Controls.Add(this.tabPageKeystrokes);
            tabControlMacroType.Controls.Add(this.tabPageShortcut);
            tabControlMacroType.Controls.Add(this.tabPageFunction);
            tabControlMacroType.HotTrack = true;
            tabControlMacroType.Location = new System.Drawing.Point(11, 28);
            tabControlMacroType.Name = "tabControlMacroType";
            tabControlMacroType.SelectedIndex = 0;
            tabControlMacroType.Size = new System.Drawing.Size(543, 197);
            tabControlMacroType.TabIndex = 1;
            tabControlMacroType.SelectedIndexChanged += new System.EventHandler(tabControlMacroType_SelectedIndexChanged);
            tabControlMacroType.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(tabControlMacroType_Selecting);

            tabPageText.Controls.Add(this.textBoxTextMode);
            tabPageText.Controls.Add(this.labelTextModeDesc);
            tabPageText.Location = new System.Drawing.Point(4, 22);
            tabPageText.Name = "tabPageText";
            tabPageText.Padding = new System.Windows.Forms.Padding(3);
            tabPageText.Size = new System.Drawing.Size(535, 171);
            tabPageText.TabIndex = 0;
            tabPageText.Text = "Text";
            tabPageText.UseVisualStyleBackColor = true;

            textBoxTextMode.AcceptsReturn = true;
            textBoxTextMode.AcceptsTab = true;
            textBoxTextMode.Anchor = ((System.Windows.Forms.AnchorStyles)((
                System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right));
            textBoxTextMode.BackColor = System.Drawing.SystemColors.Window;
            textBoxTextMode.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            textBoxTextMode.Location = new System.Drawing.Point(10, 62);
            textBoxTextMode.Multiline = true;
            textBoxTextMode.Name = "textBoxTextMode";
            textBoxTextMode.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            textBoxTextMode.Size = new System.Drawing.Size(514, 100);
            textBoxTextMode.TabIndex = 1;
            textBoxTextMode.TabStop = false;
            textBoxTextMode.MouseClick += new System.Windows.Forms.MouseEventHandler(textBoxTextMode_MouseClick);
            textBoxTextMode.TextChanged += new System.EventHandler(textBoxTextMode_TextChanged);
            textBoxTextMode.Enter += new System.EventHandler(textBoxTextMode_Enter);
            textBoxTextMode.Leave += new System.EventHandler(textBoxTextMode_Leave);

            labelTextModeDesc.Location = new System.Drawing.Point(10, 9);
            labelTextModeDesc.Name = "labelTextModeDesc";
            labelTextModeDesc.Size = new System.Drawing.Size(514, 46);
            labelTextModeDesc.TabIndex = 0;
            labelTextModeDesc.Text = "description";

            tabPageKeystrokes.Controls.Add(this.chkAdditional);
            tabPageKeystrokes.Controls.Add(this.btnRecord);
            tabPageKeystrokes.Controls.Add(this.pictureBox2);
            tabPageKeystrokes.Controls.Add(this.label3);
            tabPageKeystrokes.Controls.Add(this.numericUpDownDelay);
            tabPageKeystrokes.Controls.Add(this.btnRemoveDelays);
            tabPageKeystrokes.Controls.Add(this.chkTimeDelays);
            tabPageKeystrokes.Controls.Add(this.chkOnScreen);
            tabPageKeystrokes.Controls.Add(this.panelRecPauseRB);
            tabPageKeystrokes.Controls.Add(this.pictureBox1);
            tabPageKeystrokes.Controls.Add(this.labelRecordstatus);
            tabPageKeystrokes.Controls.Add(this.checkBoxMakeBreak);
            tabPageKeystrokes.Controls.Add(this.labelKeystrokesDesc);
            tabPageKeystrokes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            tabPageKeystrokes.Location = new System.Drawing.Point(4, 22);
            tabPageKeystrokes.Name = "tabPageKeystrokes";
            tabPageKeystrokes.Padding = new System.Windows.Forms.Padding(3);
            tabPageKeystrokes.Size = new System.Drawing.Size(535, 171);
            tabPageKeystrokes.TabIndex = 1;
            tabPageKeystrokes.Text = "Keystrokes";
            tabPageKeystrokes.UseVisualStyleBackColor = true;

            chkAdditional.AutoSize = true;
            chkAdditional.Location = new System.Drawing.Point(315, 151);
            chkAdditional.Name = "chkAdditional";
            chkAdditional.Size = new System.Drawing.Size(164, 17);
            chkAdditional.TabIndex = 20;
            chkAdditional.TabStop = false;
            chkAdditional.Text = "Show additional input options";
            chkAdditional.UseVisualStyleBackColor = true;
            chkAdditional.CheckedChanged += new System.EventHandler(chkAdditional_CheckedChanged);

            btnRecord.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btnRecord.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnRecord.Location = new System.Drawing.Point(13, 57);
            btnRecord.Name = "btnRecord";
            btnRecord.Size = new System.Drawing.Size(154, 48);
            btnRecord.TabIndex = 3;
            btnRecord.Text = "Record";
            btnRecord.UseVisualStyleBackColor = true;
            btnRecord.Click += new System.EventHandler(btnRecord_Click);

            pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            pictureBox2.Location = new System.Drawing.Point(449, 9);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new System.Drawing.Size(35, 35);
            pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            pictureBox2.TabIndex = 19;
            pictureBox2.TabStop = false;
            pictureBox2.Visible = false;

            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(171, 138);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(20, 13);
            label3.TabIndex = 18;
            label3.Text = "ms";
            numericUpDownDelay.Location = new System.Drawing.Point(106, 134);
            numericUpDownDelay.Maximum = new decimal(new int[] {
            2550,
            0,
            0,
            0});
            numericUpDownDelay.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            numericUpDownDelay.Name = "numericUpDownDelay";
            numericUpDownDelay.Size = new System.Drawing.Size(59, 20);
            numericUpDownDelay.TabIndex = 17;
            numericUpDownDelay.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            numericUpDownDelay.KeyDown += new System.Windows.Forms.KeyEventHandler(numericUpDownDelay_KeyDown);
            numericUpDownDelay.KeyPress += new System.Windows.Forms.KeyPressEventHandler(numericUpDownDelay_KeyPress);

            btnRemoveDelays.Location = new System.Drawing.Point(197, 133);
            btnRemoveDelays.Name = "btnRemoveDelays";
            btnRemoveDelays.Size = new System.Drawing.Size(94, 23);
            btnRemoveDelays.TabIndex = 16;
            btnRemoveDelays.Text = "Remove delays";
            btnRemoveDelays.UseVisualStyleBackColor = true;
            btnRemoveDelays.Click += new System.EventHandler(btnRemoveDelays_Click);

            chkTimeDelays.AutoSize = true;
            chkTimeDelays.Location = new System.Drawing.Point(13, 137);
            chkTimeDelays.Name = "chkTimeDelays";
            chkTimeDelays.Size = new System.Drawing.Size(87, 17);
            chkTimeDelays.TabIndex = 15;
            chkTimeDelays.Text = "Insert Delays";
            chkTimeDelays.UseVisualStyleBackColor = true;
            chkTimeDelays.CheckedChanged += new System.EventHandler(chkTimeDelays_CheckedChanged);

            chkOnScreen.AutoSize = true;
            chkOnScreen.Location = new System.Drawing.Point(315, 132);
            chkOnScreen.Name = "chkOnScreen";
            chkOnScreen.Size = new System.Drawing.Size(147, 17);
            chkOnScreen.TabIndex = 2;
            chkOnScreen.TabStop = false;
            chkOnScreen.Text = "Show onscreen keyboard";
            chkOnScreen.UseVisualStyleBackColor = true;
            chkOnScreen.CheckedChanged += new System.EventHandler(chkOnScreen_CheckedChanged);

            panelRecPauseRB.Controls.Add(this.rbRecord);
            panelRecPauseRB.Controls.Add(this.rbPause);
            panelRecPauseRB.Location = new System.Drawing.Point(353, 74);
            panelRecPauseRB.Name = "panelRecPauseRB";
            panelRecPauseRB.Size = new System.Drawing.Size(171, 31);
            panelRecPauseRB.TabIndex = 14;
            panelRecPauseRB.Visible = false;

            rbRecord.Appearance = System.Windows.Forms.Appearance.Button;
            rbRecord.BackColor = System.Drawing.SystemColors.Control;
            rbRecord.Location = new System.Drawing.Point(87, 5);
            rbRecord.Name = "rbRecord";
            rbRecord.Size = new System.Drawing.Size(80, 23);
            rbRecord.TabIndex = 1;
            rbRecord.Text = "Record";
            rbRecord.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            rbRecord.UseVisualStyleBackColor = false;
            rbRecord.Visible = false;
            rbRecord.CheckedChanged += new System.EventHandler(rbRecord_CheckedChanged);

            rbPause.Appearance = System.Windows.Forms.Appearance.Button;
            rbPause.BackColor = System.Drawing.SystemColors.Control;
            rbPause.Location = new System.Drawing.Point(3, 5);
            rbPause.Name = "rbPause";
            rbPause.Size = new System.Drawing.Size(80, 23);
            rbPause.TabIndex = 0;
            rbPause.Text = "Pause";
            rbPause.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            rbPause.UseVisualStyleBackColor = false;
            rbPause.Visible = false;
            rbPause.CheckedChanged += new System.EventHandler(rbRecord_CheckedChanged);

            pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            pictureBox1.Location = new System.Drawing.Point(487, 9);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(35, 35);
            pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            pictureBox1.TabIndex = 4;
            pictureBox1.TabStop = false;
            pictureBox1.Visible = false;
            pictureBox1.Click += new System.EventHandler(pictureBox1_Click);

            labelRecordstatus.AutoSize = true;
            labelRecordstatus.Location = new System.Drawing.Point(173, 75);
            labelRecordstatus.Name = "labelRecordstatus";
            labelRecordstatus.Size = new System.Drawing.Size(75, 13);
            labelRecordstatus.TabIndex = 3;
            labelRecordstatus.Text = "Record Status";
            labelRecordstatus.Click += new System.EventHandler(labelRecordstatus_Click);

            checkBoxMakeBreak.AutoSize = true;
            checkBoxMakeBreak.Location = new System.Drawing.Point(13, 111);
            checkBoxMakeBreak.Name = "checkBoxMakeBreak";
            checkBoxMakeBreak.Size = new System.Drawing.Size(432, 17);
            checkBoxMakeBreak.TabIndex = 2;
            checkBoxMakeBreak.TabStop = false;
            checkBoxMakeBreak.Text = "Automatic separation of up and downstrokes. Moves last upstroke(s) to release mac" +
                "ro.";
            checkBoxMakeBreak.UseVisualStyleBackColor = true;
            checkBoxMakeBreak.CheckedChanged += new System.EventHandler(this.checkBoxMakeBreak_CheckedChanged);

            labelKeystrokesDesc.Location = new System.Drawing.Point(10, 9);
            labelKeystrokesDesc.Name = "labelKeystrokesDesc";
            labelKeystrokesDesc.Size = new System.Drawing.Size(514, 46);
            labelKeystrokesDesc.TabIndex = 1;
            labelKeystrokesDesc.Text = "description";
            labelKeystrokesDesc.Click += new System.EventHandler(labelKeystrokesDesc_Click);

            tabPageShortcut.Controls.Add(this.buttonBrowseDir);
            tabPageShortcut.Controls.Add(this.groupBoxURL);
            tabPageShortcut.Controls.Add(this.buttonBrowseFile);
            tabPageShortcut.Controls.Add(this.textBoxShortcut);
            tabPageShortcut.Controls.Add(this.labelshortcutDesc);
            tabPageShortcut.Location = new System.Drawing.Point(4, 22);
            tabPageShortcut.Name = "tabPageShortcut";
            tabPageShortcut.Size = new System.Drawing.Size(535, 171);
            tabPageShortcut.TabIndex = 2;
            tabPageShortcut.Text = "Shortcut";
            tabPageShortcut.UseVisualStyleBackColor = true;

            buttonBrowseDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            buttonBrowseDir.Location = new System.Drawing.Point(462, 70);
            buttonBrowseDir.Name = "buttonBrowseDir";
            buttonBrowseDir.Size = new System.Drawing.Size(60, 23);
            buttonBrowseDir.TabIndex = 5;
            buttonBrowseDir.TabStop = false;
            buttonBrowseDir.Text = "Dir...";
            buttonBrowseDir.UseVisualStyleBackColor = true;
            buttonBrowseDir.Click += new System.EventHandler(buttonBrowseDir_Click);

            groupBoxURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            groupBoxURL.Controls.Add(this.comboBoxBrowsers);
            groupBoxURL.Controls.Add(this.labelDefBrowser);
            groupBoxURL.Controls.Add(this.radioButtonSpecificBrowser);
            groupBoxURL.Controls.Add(this.radioButtonDefaultBrowser);
            groupBoxURL.Location = new System.Drawing.Point(3, 95);
            groupBoxURL.Name = "groupBoxURL";
            groupBoxURL.Size = new System.Drawing.Size(521, 68);
            groupBoxURL.TabIndex = 4;
            groupBoxURL.TabStop = false;
            groupBoxURL.Text = "For URL shortcuts";

            comboBoxBrowsers.DisplayMember = "Name";
            comboBoxBrowsers.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            comboBoxBrowsers.FormattingEnabled = true;
            comboBoxBrowsers.Location = new System.Drawing.Point(61, 26);
            comboBoxBrowsers.Name = "comboBoxBrowsers";
            comboBoxBrowsers.Size = new System.Drawing.Size(151, 22);
            comboBoxBrowsers.TabIndex = 3;
            comboBoxBrowsers.TabStop = false;
            comboBoxBrowsers.SelectedIndexChanged += new System.EventHandler(this.comboBoxBrowsers_SelectedIndexChanged);
            comboBoxBrowsers.SelectedValueChanged += new System.EventHandler(this.comboBoxBrowsers_SelectedValueChanged);

            labelDefBrowser.AutoSize = true;
            labelDefBrowser.Location = new System.Drawing.Point(7, 29);
            labelDefBrowser.Name = "labelDefBrowser";
            labelDefBrowser.Size = new System.Drawing.Size(48, 13);
            labelDefBrowser.TabIndex = 2;
            labelDefBrowser.Text = "Browser:";

            radioButtonSpecificBrowser.AutoSize = true;
            radioButtonSpecificBrowser.Location = new System.Drawing.Point(341, 40);
            radioButtonSpecificBrowser.Name = "radioButtonSpecificBrowser";
            radioButtonSpecificBrowser.Size = new System.Drawing.Size(163, 17);
            radioButtonSpecificBrowser.TabIndex = 1;
            radioButtonSpecificBrowser.Text = "Select Specific Web Browser";
            radioButtonSpecificBrowser.UseVisualStyleBackColor = true;
            radioButtonSpecificBrowser.Visible = false;
            radioButtonSpecificBrowser.CheckedChanged += new System.EventHandler(this.radioButtonSpecificBrowser_CheckedChanged);

            radioButtonDefaultBrowser.AutoSize = true;
            radioButtonDefaultBrowser.Checked = true;
            radioButtonDefaultBrowser.Location = new System.Drawing.Point(356, 17);
            radioButtonDefaultBrowser.Name = "radioButtonDefaultBrowser";
            radioButtonDefaultBrowser.Size = new System.Drawing.Size(148, 17);
            radioButtonDefaultBrowser.TabIndex = 0;
            radioButtonDefaultBrowser.TabStop = true;
            radioButtonDefaultBrowser.Text = "Use Default Web Browser";
            radioButtonDefaultBrowser.UseVisualStyleBackColor = true;
            radioButtonDefaultBrowser.Visible = false;
            radioButtonDefaultBrowser.CheckedChanged += new System.EventHandler(this.radioButtonDefaultBrowser_CheckedChanged);

            buttonBrowseFile.Anchor = ((System.Windows.Forms.AnchorStyles)((
                System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            buttonBrowseFile.Location = new System.Drawing.Point(396, 70);
            buttonBrowseFile.Name = "buttonBrowseFile";
            buttonBrowseFile.Size = new System.Drawing.Size(60, 23);
            buttonBrowseFile.TabIndex = 3;
            buttonBrowseFile.TabStop = false;
            buttonBrowseFile.Text = "File...";
            buttonBrowseFile.UseVisualStyleBackColor = true;
            buttonBrowseFile.Click += new System.EventHandler(buttonBrowseFile_Click);

            textBoxShortcut.AllowDrop = true;
            textBoxShortcut.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            textBoxShortcut.Location = new System.Drawing.Point(10, 72);
            textBoxShortcut.Name = "textBoxShortcut";
            textBoxShortcut.Size = new System.Drawing.Size(380, 20);
            textBoxShortcut.TabIndex = 2;
            textBoxShortcut.TabStop = false;
            textBoxShortcut.MouseClick += new System.Windows.Forms.MouseEventHandler(textBoxShortcut_MouseClick);
            textBoxShortcut.TextChanged += new System.EventHandler(textBoxShortcut_TextChanged);
            textBoxShortcut.DragDrop += new System.Windows.Forms.DragEventHandler(textBoxShortcut_DragDrop);
            textBoxShortcut.DragOver += new System.Windows.Forms.DragEventHandler(textBoxShortcut_DragOver);
            textBoxShortcut.Enter += new System.EventHandler(textBoxShortcut_Enter);
            textBoxShortcut.Leave += new System.EventHandler(textBoxShortcut_Leave);
            textBoxShortcut.MouseMove += new System.Windows.Forms.MouseEventHandler(textBoxShortcut_MouseMove);

            labelshortcutDesc.Location = new System.Drawing.Point(10, 9);
            labelshortcutDesc.Name = "labelshortcutDesc";
            labelshortcutDesc.Size = new System.Drawing.Size(514, 58);
            labelshortcutDesc.TabIndex = 1;
            labelshortcutDesc.Text = "description";

            tabPageFunction.Controls.Add(this.buttonFunctions);
            tabPageFunction.Controls.Add(this.groupBoxFunction);
            tabPageFunction.Controls.Add(this.labelFunctionDesc);
            tabPageFunction.Location = new System.Drawing.Point(4, 22);
            tabPageFunction.Name = "tabPageFunction";
            tabPageFunction.Size = new System.Drawing.Size(535, 171);
            tabPageFunction.TabIndex = 3;
            tabPageFunction.Text = "Function";
            tabPageFunction.UseVisualStyleBackColor = true;

            buttonFunctions.Anchor = ((System.Windows.Forms.AnchorStyles)((
                System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            buttonFunctions.Location = new System.Drawing.Point(433, 13);
            buttonFunctions.Name = "buttonFunctions";
            buttonFunctions.Size = new System.Drawing.Size(91, 23);
            buttonFunctions.TabIndex = 0;
            buttonFunctions.TabStop = false;
            buttonFunctions.Text = "Show Functions";
            buttonFunctions.UseVisualStyleBackColor = true;
            buttonFunctions.Click += new System.EventHandler(buttonFunctions_Click);

            groupBoxFunction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            groupBoxFunction.Controls.Add(this.panelScriptlet);
            groupBoxFunction.Controls.Add(this.labelScrDesc);
            groupBoxFunction.Location = new System.Drawing.Point(10, 35);
            groupBoxFunction.Name = "groupBoxFunction";
            groupBoxFunction.Size = new System.Drawing.Size(514, 133);
            groupBoxFunction.TabIndex = 3;
            groupBoxFunction.TabStop = false;
            groupBoxFunction.Text = "Add Function";

            panelScriptlet.Controls.Add(this.numericUpDown6);
            panelScriptlet.Controls.Add(this.numericUpDown5);
            panelScriptlet.Controls.Add(this.btnPaste);
            panelScriptlet.Controls.Add(this.txtFunctionText2);
            panelScriptlet.Controls.Add(this.labelUnit6);
            panelScriptlet.Controls.Add(this.lbltitle6);
            panelScriptlet.Controls.Add(this.labelUnit5);
            panelScriptlet.Controls.Add(this.lbltitle5);
            panelScriptlet.Controls.Add(this.txtFunctionText);
            panelScriptlet.Controls.Add(this.numericUpDown4);
            panelScriptlet.Controls.Add(this.numericUpDown2);
            panelScriptlet.Controls.Add(this.labelUnit4);
            panelScriptlet.Controls.Add(this.numericUpDown1);
            panelScriptlet.Controls.Add(this.labelUnit3);
            panelScriptlet.Controls.Add(this.labelUnit2);
            panelScriptlet.Controls.Add(this.labelUnit1);
            panelScriptlet.Controls.Add(this.textBox4);
            panelScriptlet.Controls.Add(this.numericUpDown3);
            panelScriptlet.Controls.Add(this.textBox2);
            panelScriptlet.Controls.Add(this.textBox1);
            panelScriptlet.Controls.Add(this.lbltitle4);
            panelScriptlet.Controls.Add(this.lbltitle3);
            panelScriptlet.Controls.Add(this.lbltitle2);
            panelScriptlet.Controls.Add(this.lbltitle1);
            panelScriptlet.Controls.Add(this.textBox3);
            panelScriptlet.Location = new System.Drawing.Point(3, 49);
            panelScriptlet.Name = "panelScriptlet";
            panelScriptlet.Size = new System.Drawing.Size(505, 82);
            panelScriptlet.TabIndex = 1;

            // Code for addtional numeric up and down control
            numericUpDown6.Location = new System.Drawing.Point(335, 56);
            numericUpDown6.Name = "numericUpDown6";
            numericUpDown6.Size = new System.Drawing.Size(62, 20);
            numericUpDown6.TabIndex = 26;
            numericUpDown6.Visible = false;
            numericUpDown6.ValueChanged += new System.EventHandler(FuncNumericUpDown_ValueChanged);

            numericUpDown5.Location = new System.Drawing.Point(335, 31);
            numericUpDown5.Name = "numericUpDown5";
            numericUpDown5.Size = new System.Drawing.Size(62, 20);
            numericUpDown5.TabIndex = 25;
            numericUpDown5.Visible = false;
            numericUpDown5.ValueChanged += new System.EventHandler(FuncNumericUpDown_ValueChanged);

            btnPaste.Location = new System.Drawing.Point(200, 17);
            btnPaste.Name = "btnPaste";
            btnPaste.Size = new System.Drawing.Size(75, 23);
            btnPaste.TabIndex = 24;
            btnPaste.Text = "Paste";
            btnPaste.UseVisualStyleBackColor = true;
            btnPaste.Visible = false;
            btnPaste.Click += new System.EventHandler(btnPaste_Click);

            txtFunctionText2.Location = new System.Drawing.Point(71, 31);
            txtFunctionText2.MaxLength = 11;
            txtFunctionText2.Name = "txtFunctionText2";
            txtFunctionText2.Size = new System.Drawing.Size(153, 20);
            txtFunctionText2.TabIndex = 23;
            txtFunctionText2.Visible = false;
            txtFunctionText2.TextChanged += new System.EventHandler(txtFunctionText_TextChanged);

            labelUnit6.AutoSize = true;
            labelUnit6.Location = new System.Drawing.Point(403, 59);
            labelUnit6.Name = "labelUnit6";
            labelUnit6.Size = new System.Drawing.Size(30, 13);
            labelUnit6.TabIndex = 22;
            labelUnit6.Text = "unit6";
            labelUnit6.Visible = false;

            lbltitle6.AutoSize = true;
            lbltitle6.Location = new System.Drawing.Point(273, 59);
            lbltitle6.Name = "lbltitle6";
            lbltitle6.Size = new System.Drawing.Size(29, 13);
            lbltitle6.TabIndex = 21;
            lbltitle6.Text = "title6";
            lbltitle6.Visible = false;

            labelUnit5.AutoSize = true;
            labelUnit5.Location = new System.Drawing.Point(403, 34);
            labelUnit5.Name = "labelUnit5";
            labelUnit5.Size = new System.Drawing.Size(30, 13);
            labelUnit5.TabIndex = 20;
            labelUnit5.Text = "unit5";
            labelUnit5.Visible = false;

            lbltitle5.AutoSize = true;
            lbltitle5.Location = new System.Drawing.Point(273, 34);
            lbltitle5.Name = "lbltitle5";
            lbltitle5.Size = new System.Drawing.Size(29, 13);
            lbltitle5.TabIndex = 19;
            lbltitle5.Text = "title5";
            lbltitle5.Visible = false;

            txtFunctionText.Location = new System.Drawing.Point(71, 6);
            txtFunctionText.Name = "txtFunctionText";
            txtFunctionText.Size = new System.Drawing.Size(372, 20);
            txtFunctionText.TabIndex = 18;
            txtFunctionText.Visible = false;
            txtFunctionText.TextChanged += new System.EventHandler(txtFunctionText_TextChanged);
            txtFunctionText.KeyDown += new System.Windows.Forms.KeyEventHandler(txtFunctionText_KeyDown);

            numericUpDown4.Location = new System.Drawing.Point(335, 6);
            numericUpDown4.Name = "numericUpDown4";
            numericUpDown4.Size = new System.Drawing.Size(62, 20);
            numericUpDown4.TabIndex = 17;
            numericUpDown4.Visible = false;
            numericUpDown4.ValueChanged += new System.EventHandler(FuncNumericUpDown_ValueChanged);
            numericUpDown4.Enter += new System.EventHandler(numericUpDown_Enter);
            numericUpDown4.Leave += new System.EventHandler(numericUpDown_Leave);

            numericUpDown2.Location = new System.Drawing.Point(71, 31);
            numericUpDown2.Name = "numericUpDown2";
            numericUpDown2.Size = new System.Drawing.Size(62, 20);
            numericUpDown2.TabIndex = 16;
            numericUpDown2.Visible = false;
            numericUpDown2.ValueChanged += new System.EventHandler(FuncNumericUpDown_ValueChanged);
            numericUpDown2.Enter += new System.EventHandler(numericUpDown_Enter);
            numericUpDown2.KeyUp += new System.Windows.Forms.KeyEventHandler(numericUpDown1_KeyUp);
            numericUpDown2.Leave += new System.EventHandler(numericUpDown_Leave);

            labelUnit4.AutoSize = true;
            labelUnit4.Location = new System.Drawing.Point(403, 9);
            labelUnit4.Name = "labelUnit4";
            labelUnit4.Size = new System.Drawing.Size(30, 13);
            labelUnit4.TabIndex = 15;
            labelUnit4.Text = "unit4";
            labelUnit4.Visible = false;

            numericUpDown1.Location = new System.Drawing.Point(71, 6);
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Size = new System.Drawing.Size(62, 20);
            numericUpDown1.TabIndex = 8;
            numericUpDown1.Visible = false;
            numericUpDown1.ValueChanged += new System.EventHandler(FuncNumericUpDown_ValueChanged);
            numericUpDown1.Enter += new System.EventHandler(numericUpDown_Enter);
            numericUpDown1.KeyUp += new System.Windows.Forms.KeyEventHandler(numericUpDown1_KeyUp);
            numericUpDown1.Leave += new System.EventHandler(numericUpDown_Leave);

            labelUnit3.AutoSize = true;
            labelUnit3.Location = new System.Drawing.Point(139, 59);
            labelUnit3.Name = "labelUnit3";
            labelUnit3.Size = new System.Drawing.Size(30, 13);
            labelUnit3.TabIndex = 14;
            labelUnit3.Text = "unit3";
            labelUnit3.Visible = false;

            labelUnit2.AutoSize = true;
            labelUnit2.Location = new System.Drawing.Point(139, 34);
            labelUnit2.Name = "labelUnit2";
            labelUnit2.Size = new System.Drawing.Size(30, 13);
            labelUnit2.TabIndex = 13;
            labelUnit2.Text = "unit2";
            labelUnit2.Visible = false;

            labelUnit1.AutoSize = true;
            labelUnit1.Location = new System.Drawing.Point(139, 9);
            labelUnit1.Name = "labelUnit1";
            labelUnit1.Size = new System.Drawing.Size(30, 13);
            labelUnit1.TabIndex = 12;
            labelUnit1.Text = "unit1";
            labelUnit1.Visible = false;

            textBox4.Location = new System.Drawing.Point(335, 6);
            textBox4.Name = "textBox4";
            textBox4.Size = new System.Drawing.Size(62, 20);
            textBox4.TabIndex = 7;
            textBox4.Visible = false;
            textBox4.TextChanged += new System.EventHandler(FuncTextBox_TextChanged);

            numericUpDown3.Location = new System.Drawing.Point(71, 56);
            numericUpDown3.Name = "numericUpDown3";
            numericUpDown3.Size = new System.Drawing.Size(62, 20);
            numericUpDown3.TabIndex = 10;
            numericUpDown3.Visible = false;
            numericUpDown3.ValueChanged += new System.EventHandler(FuncNumericUpDown_ValueChanged);
            numericUpDown3.Enter += new System.EventHandler(numericUpDown_Enter);
            numericUpDown3.KeyUp += new System.Windows.Forms.KeyEventHandler(numericUpDown1_KeyUp);
            numericUpDown3.Leave += new System.EventHandler(numericUpDown_Leave);

            textBox2.Location = new System.Drawing.Point(71, 31);
            textBox2.Name = "textBox2";
            textBox2.Size = new System.Drawing.Size(62, 20);
            textBox2.TabIndex = 5;
            textBox2.Visible = false;
            textBox2.TextChanged += new System.EventHandler(FuncTextBox_TextChanged);

            textBox1.Location = new System.Drawing.Point(71, 6);
            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(62, 20);
            textBox1.TabIndex = 4;
            textBox1.Visible = false;
            textBox1.TextChanged += new System.EventHandler(FuncTextBox_TextChanged);

            lbltitle4.AutoSize = true;
            lbltitle4.Location = new System.Drawing.Point(273, 9);
            lbltitle4.Name = "lbltitle4";
            lbltitle4.Size = new System.Drawing.Size(29, 13);
            lbltitle4.TabIndex = 3;
            lbltitle4.Text = "title4";
            lbltitle4.Visible = false;

            lbltitle3.AutoSize = true;
            lbltitle3.Location = new System.Drawing.Point(4, 59);
            lbltitle3.Name = "lbltitle3";
            lbltitle3.Size = new System.Drawing.Size(29, 13);
            lbltitle3.TabIndex = 2;
            lbltitle3.Text = "title3";
            lbltitle3.Visible = false;

            lbltitle2.AutoSize = true;
            lbltitle2.Location = new System.Drawing.Point(4, 34);
            lbltitle2.Name = "lbltitle2";
            lbltitle2.Size = new System.Drawing.Size(29, 13);
            lbltitle2.TabIndex = 1;
            lbltitle2.Text = "title2";
            lbltitle2.Visible = false;

            lbltitle1.AutoSize = true;
            lbltitle1.Location = new System.Drawing.Point(4, 9);
            lbltitle1.Name = "lbltitle1";
            lbltitle1.Size = new System.Drawing.Size(29, 13);
            lbltitle1.TabIndex = 0;
            lbltitle1.Text = "title1";
            lbltitle1.Visible = false;

            textBox3.Location = new System.Drawing.Point(71, 56);
            textBox3.Name = "textBox3";
            textBox3.Size = new System.Drawing.Size(62, 20);
            textBox3.TabIndex = 6;
            textBox3.Visible = false;
            textBox3.TextChanged += new System.EventHandler(FuncTextBox_TextChanged);

            labelScrDesc.Location = new System.Drawing.Point(5, 18);
            labelScrDesc.Name = "labelScrDesc";
            labelScrDesc.Size = new System.Drawing.Size(500, 29);
            labelScrDesc.TabIndex = 0;
            labelScrDesc.Tag = "ignore";
            labelScrDesc.Click += new System.EventHandler(labelScrDesc_Click);
            labelScrDesc.DoubleClick += new System.EventHandler(labelScrDesc_DoubleClick);

            labelFunctionDesc.Location = new System.Drawing.Point(10, 4);
            labelFunctionDesc.Name = "labelFunctionDesc";
            labelFunctionDesc.Size = new System.Drawing.Size(415, 40);
            labelFunctionDesc.TabIndex = 2;
            labelFunctionDesc.Text = "description";
            labelFunctionDesc.Click += new System.EventHandler(labelFunctionDesc_Click);

            groupBoxMacros.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            groupBoxMacros.Controls.Add(this.splitContainer1);
            groupBoxMacros.Controls.Add(this.buttonSave);
            groupBoxMacros.Controls.Add(this.buttonCancel);
            groupBoxMacros.Controls.Add(this.buttonDelSelected);
            groupBoxMacros.Location = new System.Drawing.Point(11, 234);
            groupBoxMacros.Name = "groupBoxMacros";
            groupBoxMacros.Size = new System.Drawing.Size(543, 209);
            groupBoxMacros.TabIndex = 2;
            groupBoxMacros.TabStop = false;
            groupBoxMacros.Text = "Address";

            splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            splitContainer1.Location = new System.Drawing.Point(13, 19);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            splitContainer1.Panel1.Controls.Add(this.gridPress);
            splitContainer1.Panel2.Controls.Add(this.gridRelease);
            splitContainer1.Size = new System.Drawing.Size(515, 153);
            splitContainer1.SplitterDistance = 75;
            splitContainer1.TabIndex = 3;

            gridPress.AllowDrop = true;
            gridPress.AllowUserToResizeRows = false;
            gridPress.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            gridPress.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            gridPress.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            gridPress.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            gridPress.DefaultCellStyle = dataGridViewCellStyle2;
            gridPress.Dock = System.Windows.Forms.DockStyle.Fill;
            gridPress.Location = new System.Drawing.Point(0, 0);
            gridPress.Name = "gridPress";
            gridPress.ReadOnly = true;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            gridPress.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            gridPress.RowHeadersWidth = 25;
            gridPress.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            gridPress.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            gridPress.Size = new System.Drawing.Size(515, 75);
            gridPress.TabIndex = 2;
            gridPress.TabStop = false;

            gridPress.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(gridRelease_CellClick);
            gridPress.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView_CellLeave);
            gridPress.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(dataGridView_CellMouseDoubleClick);
            gridPress.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(dataGridView_CellMouseDown);
            gridPress.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(dataGridView_CellValidating);
            gridPress.CurrentCellChanged += new System.EventHandler(dataGridView_CurrentCellChanged);
            gridPress.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(dataGridView_EditingControlShowing);
            gridPress.DragDrop += new System.Windows.Forms.DragEventHandler(dataGridView_DragDrop);
            gridPress.DragOver += new System.Windows.Forms.DragEventHandler(dataGridView_DragOver);
            gridPress.MouseDown += new System.Windows.Forms.MouseEventHandler(dataGridView_MouseDown);
            gridPress.MouseMove += new System.Windows.Forms.MouseEventHandler(dataGridView_MouseMove);
            gridPress.MouseWheel += new System.Windows.Forms.MouseEventHandler(gridPress_MouseWheel);

            dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle3;
            dataGridViewTextBoxColumn1.HeaderText = "Type";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn1.Width = 37;

            dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn2.DataPropertyName = "Text";
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle5;
            dataGridViewTextBoxColumn2.HeaderText = "Press Macro Event";
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;

            gridRelease.AllowDrop = true;
            gridRelease.AllowUserToResizeRows = false;
            gridRelease.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            gridRelease.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            gridRelease.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            gridRelease.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn4});
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            gridRelease.DefaultCellStyle = dataGridViewCellStyle7;
            gridRelease.Dock = System.Windows.Forms.DockStyle.Fill;
            gridRelease.Location = new System.Drawing.Point(0, 0);
            gridRelease.Name = "gridRelease";
            gridRelease.ReadOnly = true;
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            gridRelease.RowHeadersDefaultCellStyle = dataGridViewCellStyle9;
            gridRelease.RowHeadersWidth = 25;
            gridRelease.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            gridRelease.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            gridRelease.Size = new System.Drawing.Size(515, 74);
            gridRelease.TabIndex = 3;
            gridRelease.TabStop = false;
            gridRelease.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(gridRelease_CellClick);
            gridRelease.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(dataGridView_CellFormatting);
            gridRelease.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView_CellLeave);
            gridRelease.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(dataGridView_CellMouseDoubleClick);
            gridRelease.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(dataGridView_CellMouseDown);
            gridRelease.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(dataGridView_CellValidating);
            gridRelease.CurrentCellChanged += new System.EventHandler(dataGridView_CurrentCellChanged);
            gridRelease.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(dataGridView_EditingControlShowing);
            gridRelease.DragDrop += new System.Windows.Forms.DragEventHandler(dataGridView_DragDrop);
            gridRelease.DragOver += new System.Windows.Forms.DragEventHandler(dataGridView_DragOver);
            gridRelease.MouseDown += new System.Windows.Forms.MouseEventHandler(dataGridView_MouseDown);
            gridRelease.MouseMove += new System.Windows.Forms.MouseEventHandler(dataGridView_MouseMove);

            dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle8;
            dataGridViewTextBoxColumn3.HeaderText = "Type";
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.ReadOnly = true;
            dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn3.Width = 37;

            dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle10;
            dataGridViewTextBoxColumn4.HeaderText = "Release Macro Event";
            dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            dataGridViewTextBoxColumn4.ReadOnly = true;
            dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;

            buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            buttonSave.Location = new System.Drawing.Point(363, 178);
            buttonSave.Name = "buttonSave";
            buttonSave.Size = new System.Drawing.Size(75, 23);
            buttonSave.TabIndex = 2;
            buttonSave.Text = "Save";
            buttonSave.UseVisualStyleBackColor = true;
            buttonSave.Click += new System.EventHandler(buttonSave_Click);

            buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(453, 178);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);

            buttonDelSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            buttonDelSelected.Location = new System.Drawing.Point(10, 178);
            buttonDelSelected.Name = "buttonDelSelected";
            buttonDelSelected.Size = new System.Drawing.Size(92, 23);
            buttonDelSelected.TabIndex = 0;
            buttonDelSelected.Text = "Delete Selected";
            buttonDelSelected.UseVisualStyleBackColor = true;
            buttonDelSelected.Click += new System.EventHandler(buttonDelSelected_Click);

            panel1.Controls.Add(this.label2);
            panel1.Controls.Add(this.tabControlMacroType);
            panel1.Controls.Add(this.groupBoxMacros);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(565, 453);
            panel1.TabIndex = 3;

            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(8, 9);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(332, 13);
            label2.TabIndex = 3;
            label2.Text = "Select the type of macro event to add, more than one may be added.";
            label2.Click += new System.EventHandler(label2_Click);

            timer1.Interval = 200;
            timer1.Tick += new System.EventHandler(timer1_Tick);

            timer2.Interval = 10;
            timer2.Tick += new System.EventHandler(timer2_Tick);

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(565, 453);
            Controls.Add(this.panel1);
            Controls.Add(label1);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            KeyPreview = true;
            MinimumSize = new System.Drawing.Size(456, 427);
            Name = "ProgInterface_3";
            Text = "Macro";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(ButtonInterface_FormClosing);
            Shown += new System.EventHandler(ButtonInterface_Shown);
            tabControlMacroType.ResumeLayout(false);
            tabPageText.ResumeLayout(false);
            tabPageText.PerformLayout();
            tabPageKeystrokes.ResumeLayout(false);
            tabPageKeystrokes.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelay)).EndInit();
            this.panelRecPauseRB.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            tabPageShortcut.ResumeLayout(false);
            tabPageShortcut.PerformLayout();
            groupBoxURL.ResumeLayout(false);
            groupBoxURL.PerformLayout();
            tabPageFunction.ResumeLayout(false);
            groupBoxFunction.ResumeLayout(false);
            panelScriptlet.ResumeLayout(false);
            panelScriptlet.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
            this.groupBoxMacros.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridPress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridRelease)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
