using System.Windows.Forms;

using BASIC_FORM;
using GLOBALS;

namespace BASIC_APP
{
   /// <summary>
   /// Basic App Form: Displays of the Current Function, Status and Error; Command Line
   /// </summary>
   public class BasicApp : BasicForm
   {
      #region "Public Controls and Toolsets"

      public ToolTip toolTipBasicApp1;

      #endregion

      #region "Protected Controls"

      protected Label L_FUNCTION;
      protected Label L_STATUS;
      protected Label L_ERROR;

      #endregion

      public BasicApp()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Record the Command Line Arguments in the Journal
      /// </summary>
      /// <param name="theArgs"></param>
      public void Process_Command_Line(string[] theArgs)
      {
         Globals.Journal.WriteTS(string.Format("Command Line: {0}\r\n", string.Join(" ", theArgs)), 9999);
      }

      /// <summary>
      /// Clear All Controls and Rebuild the Controls of the Basic App
      /// </summary>
      protected void ResetControls()
      {
         Controls.Clear();

         InitializeComponent();
      }

      /// <summary>
      /// Show the Function Being Performed
      /// </summary>
      /// <param name="theFunction"></param>
      public void DisplayFunction(string theFunction)
      {
         L_FUNCTION.Text = theFunction;
      }

      /// <summary>
      /// Show the Status and the Error of the Function Performed
      /// </summary>
      /// <param name="theStatus"></param>
      /// <param name="theError"></param>
      public void DisplayStatusError(string theStatus, string theError)
      {
         L_STATUS.Text = theStatus;
         L_ERROR.Text = theError;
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
         this.toolTipBasicApp1 = new System.Windows.Forms.ToolTip(this.components);
         this.L_FUNCTION = new System.Windows.Forms.Label();
         this.L_STATUS = new System.Windows.Forms.Label();
         this.L_ERROR = new System.Windows.Forms.Label();
         this.SuspendLayout();
         // 
         // L_FUNCTION
         // 
         this.L_FUNCTION.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.L_FUNCTION.Location = new System.Drawing.Point(1, 2);
         this.L_FUNCTION.Name = "L_FUNCTION";
         this.L_FUNCTION.Size = new System.Drawing.Size(172, 20);
         this.L_FUNCTION.TabIndex = 0;
         this.L_FUNCTION.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this.toolTipBasicApp1.SetToolTip(this.L_FUNCTION, "Function Being Performed");
         // 
         // L_STATUS
         // 
         this.L_STATUS.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.L_STATUS.Location = new System.Drawing.Point(1, 25);
         this.L_STATUS.Name = "L_STATUS";
         this.L_STATUS.Size = new System.Drawing.Size(255, 20);
         this.L_STATUS.TabIndex = 1;
         this.L_STATUS.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this.toolTipBasicApp1.SetToolTip(this.L_STATUS, "Status of the Function");
         // 
         // L_ERROR
         // 
         this.L_ERROR.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.L_ERROR.ForeColor = System.Drawing.Color.Red;
         this.L_ERROR.Location = new System.Drawing.Point(1, 48);
         this.L_ERROR.Name = "L_ERROR";
         this.L_ERROR.Size = new System.Drawing.Size(255, 20);
         this.L_ERROR.TabIndex = 2;
         this.L_ERROR.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this.toolTipBasicApp1.SetToolTip(this.L_ERROR, "Error of the Function");
         // 
         // BasicApp
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(342, 89);
         this.Controls.Add(this.L_FUNCTION);
         this.Controls.Add(this.L_STATUS);
         this.Controls.Add(this.L_ERROR);
         this.Name = "BasicApp";
         this.Text = "Basic App";
         this.toolTipBasicApp1.SetToolTip(this, "Basic App");
         this.ResumeLayout(false);

      }

      #endregion
   }
}
