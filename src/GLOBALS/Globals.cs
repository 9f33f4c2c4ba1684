using INICFG_LIB;

namespace GLOBALS
{
   /// <summary>
   /// Objects Shared by the Whole Application, Set Up at Start
   /// </summary>
   static public class Globals
   {
      #region "Public Variables"

      /// <summary>
      /// Folder of the Application; Relative Folders are Taken from Here
      /// </summary>
      static public string Directory = "";

      static public IniCfg ConfigFile;

      static public Journal Journal;

      #endregion
   }
}
