/*
 * Sets up the shared Globals (the executable's folder, an INI configuration and a journal) beside
 * the executable, then builds the main form, hands it the command line and runs it.
 */
using System;
using System.IO;
using System.Windows.Forms;

using GLOBALS;
using INICFG_LIB;

namespace STD_APP
{
   static class Program
   {
      /// <summary>
      /// The main entry point for the application.
      /// </summary>
      [STAThread]
      static void Main(string[] args)
      {
         Globals.Directory = Path.GetDirectoryName(Application.ExecutablePath);
         // A missing INI file yields an empty configuration.
         Globals.ConfigFile = new IniCfg(Path.Combine(Globals.Directory, "STD_APP.ini"));
         Globals.Journal = new Journal(Path.Combine(Globals.Directory, "STD_APP.log"));

         StdApp stdApp = new StdApp();
         stdApp.Process_Command_Line(args);
         Application.Run(stdApp);
      }
   }
}
