using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

namespace INICFG_LIB
{
   /// <summary>
   /// Initialization (INI) File: [Section] Lines followed by Key=Value Lines, Comments after ';'
   /// </summary>
   public class IniCfg
   {
      private string m_FileName;
      private ArrayList m_Lines = new ArrayList();

      public IniCfg(string theFileName)
      {
         m_FileName = theFileName;

         if (File.Exists(m_FileName))
            m_Lines.AddRange(File.ReadAllLines(m_FileName));
      }

      /// <summary>
      /// Value of a Key in a Section, Empty when Absent
      /// </summary>
      /// <param name="theSection"></param>
      /// <param name="theKey"></param>
      public string GetParameter(string theSection, string theKey)
      {
         int index = Find_Key(theSection, theKey);

         if (index < 0)
            return "";

         string line = m_Lines[index].ToString();
         string value = line.Substring(line.IndexOf('=') + 1);
         int comment = value.IndexOf(';');

         return ((comment < 0) ? value : value.Substring(0, comment)).Trim();
      }

      /// <summary>
      /// Keys of a Section that Match a Regular Expression, in File Order
      /// </summary>
      /// <param name="theSection"></param>
      /// <param name="thePattern"></param>
      public ArrayList GetKeys(string theSection, string thePattern)
      {
         ArrayList keys = new ArrayList();
         int start = Find_Section(theSection);
         int end = (start < 0) ? 0 : Find_Section_End(start);

         for (int i = start + 1; i < end; i++)
         {
            string key = Key_Of(m_Lines[i].ToString());
            if (key != "" && Regex.IsMatch(key, thePattern))
               keys.Add(key);
         }

         return keys;
      }

      /// <summary>
      /// Replace or Add a Key, its Comment Starting at a Column, and Save the File
      /// </summary>
      /// <param name="theSection"></param>
      /// <param name="theKey"></param>
      /// <param name="theValue"></param>
      /// <param name="theComment"></param>
      /// <param name="theColumn"></param>
      public void SetParameter(string theSection, string theKey, string theValue, string theComment, int theColumn)
      {
         string line = theKey + "=" + theValue;
         if (theComment != "")
            line = (line + " ").PadRight(theColumn) + "; " + theComment;

         int index = Find_Key(theSection, theKey);
         if (index >= 0)
            m_Lines[index] = line;
         else
         {
            int start = Find_Section(theSection);
            if (start < 0)
            {
               if (m_Lines.Count > 0)
                  m_Lines.Add("");
               m_Lines.Add("[" + theSection + "]");
               m_Lines.Add(line);
            }
            else
            {
               int end = Find_Section_End(start);
               while (end > start + 1 && m_Lines[end - 1].ToString().Trim() == "")
                  end--;
               m_Lines.Insert(end, line);
            }
         }

         File.WriteAllLines(m_FileName, (string[])m_Lines.ToArray(typeof(string)));
      }

      /// <summary>
      /// Stamp the File with the Date and Time of its Last Update
      /// </summary>
      public void SetUpdateDateTime()
      {
         SetParameter("ConfigControl", "Update.DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "", 41);
      }

      private int Find_Section(string theSection)
      {
         for (int i = 0; i < m_Lines.Count; i++)
         {
            if (string.Equals(m_Lines[i].ToString().Trim(), "[" + theSection + "]", StringComparison.OrdinalIgnoreCase))
               return i;
         }
         return -1;
      }

      private int Find_Section_End(int theStart)
      {
         int i = theStart + 1;
         while (i < m_Lines.Count && !m_Lines[i].ToString().Trim().StartsWith("["))
            i++;
         return i;
      }

      private int Find_Key(string theSection, string theKey)
      {
         int start = Find_Section(theSection);
         int end = (start < 0) ? 0 : Find_Section_End(start);

         for (int i = start + 1; i < end; i++)
         {
            if (string.Equals(Key_Of(m_Lines[i].ToString()), theKey, StringComparison.OrdinalIgnoreCase))
               return i;
         }
         return -1;
      }

      /// <summary>
      /// Key of a Key=Value Line, Empty for Comments and Other Lines
      /// </summary>
      /// <param name="theLine"></param>
      private string Key_Of(string theLine)
      {
         string line = theLine.Trim();
         int index = line.IndexOf('=');

         return (index <= 0 || line.StartsWith(";")) ? "" : line.Substring(0, index).Trim();
      }
   }
}
