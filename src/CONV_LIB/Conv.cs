namespace CONV_LIB
{
   /// <summary>
   /// Conversions of Configuration File Values
   /// </summary>
   static public class Conv
   {
      public const string CFG_FILE_LIST_SEPERATOR = ",";

      /// <summary>
      /// Convert a String to an Integer, the Default when it is not a Number
      /// </summary>
      /// <param name="theValue"></param>
      /// <param name="theDefault"></param>
      static public int ConvertToInt32(string theValue, int theDefault)
      {
         int value;
         return int.TryParse(theValue, out value) ? value : theDefault;
      }

      static public int StringToInt32(string theValue, int theDefault)
      {
         return ConvertToInt32(theValue, theDefault);
      }

      /// <summary>
      /// Convert YES/NO or TRUE/FALSE to a Boolean, the Default for Anything Else
      /// </summary>
      /// <param name="theValue"></param>
      /// <param name="theDefault"></param>
      static public bool ConvertToBoolean(string theValue, bool theDefault)
      {
         switch ((theValue ?? "").Trim().ToUpper())
         {
            case "YES":
            case "TRUE":
               return true;
            case "NO":
            case "FALSE":
               return false;
            default:
               return theDefault;
         }
      }

      static public bool StringToBoolean(string theValue, bool theDefault)
      {
         return ConvertToBoolean(theValue, theDefault);
      }

      /// <summary>
      /// Convert a Boolean to one of Two Texts
      /// </summary>
      /// <param name="theValue"></param>
      /// <param name="theTrueText"></param>
      /// <param name="theFalseText"></param>
      static public string ConvertToString(bool theValue, string theTrueText, string theFalseText)
      {
         return theValue ? theTrueText : theFalseText;
      }

      static public string BooleanToString(bool theValue, string theTrueText, string theFalseText)
      {
         return ConvertToString(theValue, theTrueText, theFalseText);
      }
   }
}
