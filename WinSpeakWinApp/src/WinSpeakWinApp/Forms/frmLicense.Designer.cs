using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WinSpeakWinApp.Forms;

partial class frmLicense
{
    private IContainer components;
    private TextBox textBox1;
    private Button butIDONotAccept;
    private Button butIAccept;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(frmLicense));
        textBox1 = new TextBox();
        butIDONotAccept = new Button();
        butIAccept = new Button();
        SuspendLayout();
        // 
        // textBox1
        // 
        textBox1.BackColor = Color.White;
        textBox1.Font = new Font("Consolas", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
        textBox1.Location = new Point(3, 13);
        textBox1.Margin = new Padding(4);
        textBox1.Multiline = true;
        textBox1.Name = "textBox1";
        textBox1.ReadOnly = true;
        textBox1.ScrollBars = ScrollBars.Vertical;
        textBox1.Size = new Size(989, 571);
        textBox1.TabIndex = 5;
        // 
        // butIDONotAccept
        // 
        butIDONotAccept.DialogResult = DialogResult.Cancel;
        butIDONotAccept.Location = new Point(516, 592);
        butIDONotAccept.Margin = new Padding(4);
        butIDONotAccept.Name = "butIDONotAccept";
        butIDONotAccept.Size = new Size(189, 57);
        butIDONotAccept.TabIndex = 4;
        butIDONotAccept.Text = "I Do Not Accept";
        butIDONotAccept.UseVisualStyleBackColor = true;
        // 
        // butIAccept
        // 
        butIAccept.DialogResult = DialogResult.OK;
        butIAccept.Location = new Point(296, 592);
        butIAccept.Margin = new Padding(4);
        butIAccept.Name = "butIAccept";
        butIAccept.Size = new Size(189, 57);
        butIAccept.TabIndex = 3;
        butIAccept.Text = "I Accept";
        butIAccept.UseVisualStyleBackColor = true;
        // 
        // frmLicense
        // 
        AcceptButton = butIAccept;
        AutoScaleDimensions = new SizeF(9f, 19f);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = butIDONotAccept;
        ClientSize = new Size(1000, 657);
        Controls.Add(textBox1);
        Controls.Add(butIDONotAccept);
        Controls.Add(butIAccept);
        Font = new Font("Consolas", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
        Icon = (Icon)resources.GetObject("$this.Icon");
        Margin = new Padding(4);
        Name = "frmLicense";
        StartPosition = FormStartPosition.CenterParent;
        Text = "License";
        ResumeLayout(false);
        PerformLayout();
    }
}
