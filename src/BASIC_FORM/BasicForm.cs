using System;
using System.Reflection;
using System.Windows.Forms;

namespace BASIC_FORM
{
   /// <summary>
   /// Basic Form: Context Help (F1) from the Tooltips of the Form
   /// </summary>
   public class BasicForm : Form
   {
      #region "Public Controls and Toolsets"

      public ToolTip toolTipBasicForm1;

      #endregion

      public BasicForm()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Hook F1 on a Control and All its Children
      /// </summary>
      /// <param name="theControl"></param>
      /// <param name="theParent">Path of the Parent Names, Empty at the Top</param>
      public void ActivateContextHelp(Control theControl, string theParent)
      {
         string path = (theParent == "") ? theControl.Name : theParent + "." + theControl.Name;

         theControl.HelpRequested += delegate(object sender, HelpEventArgs hlpevent)
         {
            Show_ContextHelp(theControl, path);
            hlpevent.Handled = true;
         };

         foreach (Control control in theControl.Controls)
            ActivateContextHelp(control, path);
      }

      /// <summary>
      /// Show the Texts that the Tooltips of the Form give a Control
      /// </summary>
      /// <param name="theControl"></param>
      /// <param name="thePath"></param>
      private void Show_ContextHelp(Control theControl, string thePath)
      {
         string text = "";

         for (Type type = GetType(); type != typeof(Form); type = type.BaseType)
         {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
               ToolTip toolTip = field.GetValue(this) as ToolTip;
               if (toolTip != null && toolTip.GetToolTip(theControl) != "")
                  text += toolTip.GetToolTip(theControl) + "\r\n\r\n";
            }
         }

         Form help = new Form();
         Label label = new Label();
         label.AutoSize = true;
         label.Padding = new Padding(10);
         label.Text = text;
         help.Controls.Add(label);
         help.AutoSize = true;
         help.AutoSizeMode = AutoSizeMode.GrowAndShrink;
         help.StartPosition = FormStartPosition.Manual;
         help.Location = Control.MousePosition;
         help.Text = "Help: " + thePath;
         help.Show(this);
      }

      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.toolTipBasicForm1 = new System.Windows.Forms.ToolTip(this.components);
         this.SuspendLayout();
         // 
         // BasicForm
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(342, 89);
         this.Name = "BasicForm";
         this.Text = "Basic Form";
         this.toolTipBasicForm1.SetToolTip(this, "Basic Form");
         this.ResumeLayout(false);

      }

      #endregion
   }
}
