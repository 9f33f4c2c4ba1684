using System;
using System.IO;

namespace GLOBALS
{
   /// <summary>
   /// Journal File of the Application: Time Stamped Entries Appended to a Text File
   /// </summary>
   public class Journal
   {
      private string m_FileName;

      public Journal(string theFileName)
      {
         m_FileName = theFileName;
      }

      /// <summary>
      /// Append a Text, Time Stamped, to the Journal File
      /// </summary>
      /// <param name="theText"></param>
      /// <param name="theLevel"></param>
      public void WriteTS(string theText, int theLevel)
      {
         File.AppendAllText(m_FileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + theText);
      }
   }
}
