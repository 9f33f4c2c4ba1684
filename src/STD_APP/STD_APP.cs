using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using BASIC_APP;
using BASIC_FORM;
using CONV_LIB;
using GLOBALS;
using INICFG_LIB;

namespace STD_APP
{
  public class StdApp : BasicApp
    {
        #region "Public Constants"

        #region "Ini File Section Names" -----------------------------------------

        /// <summary>
        /// Section names passed to Globals.ConfigFile. Logging and Debugging are the sections this
        /// class reads and writes itself; the form settings go under the literal "Display", which
        /// has no constant here.
        /// </summary>
        public const string C_Section_ConfigControl = "ConfigControl";
        public const string C_Section_Debugging = "Debugging";
        public const string C_Section_Logging = "Logging";
        public const string C_Section_Network = "Network";
        public const string C_Section_Serial_IO_ = "Serial_IO";
        public const string C_Section_Timing = "Timing";
        public const string C_Section_Application = "Application";
        public const string C_Section_Function = "Function";
        public const string C_Section_Files = "Files";
        public const string C_Section_URL = "URL";
        public const string C_Section_Credentials = "Credentials";
       public const string C_Section_RoutingIndicators = "RoutingIndicators";

        #endregion ----------------------------------------------------------------

        #region "Form Section Ini File Keywords" 

        /// <summary>
        /// Keys in the Display section. Location is stored as one "x,y" value under Form.Location;
        /// the .X and .Y keys are the older form and are read only when Form.Location is empty. The
        /// load and save code appends the slot index to the size, scroll-bar and scroll-offset
        /// names, e.g. "Form.Size.2", and builds those names from string literals.
        /// </summary>
        public const string C_Sizes = "Sizes";
        public const string C_CurrentSize = "CurrentSize";
        public const string C_ScrollBars = "ScrollBars";
        public const string C_ScrollOffset = "ScrollOffset";
        public const string C_ButtonsPerRow = "ButtonsPerRow";
        /// <summary>
        /// Read from the Debugging section even though it is grouped with the form keywords; see
        /// ConfigLoad_Section_Debugging.
        /// </summary>
        public const string C_TestNr = "TestNr";
        public const string C_FormLocation = "Form.Location";
        public const string C_FormLocationX = "Form.Location.X";
        public const string C_FormLocationY = "Form.Location.Y";
        public const string C_FormSize = "Form.Size";
        public const string C_FormWidth = "Form.Width";
        public const string C_FormHeight = "Form.Height";
        public const string C_Form_Color = "Form.Color";

        /// <summary>
        /// Fallbacks for a Display value that is missing or does not parse. The value 6 serves both
        /// as the number of size slots and as the default current slot.
        /// </summary>
        public const int C_Default_Sizes = 6;
        public const int C_Default_PositionX = 10;
        public const int C_Default_PositionY = 10;
        public const int C_Default_FormHeight = 200;
        public const int C_Default_FormWidth = 400;

        #endregion ----------------------------------------------------------------

        #region "Log Section Ini File Keywords "

        public const string C_LogLevelDefault = "Log.Level.Default";
        public const string C_LogLevelThreshold = "Log.Level.Threshold";
        /// <summary>
        /// Read by ConfigLoad_Section_Logging; when it is YES, the constructor runs
        /// EnforceFileRetentionPolicy.
        /// </summary>
        public const string C_LogRetentionEnforced = "Log.Retention.Enforced";

        public const int C_Default_LogLevelDefault = 0;
        public const int C_Default_LogLevelThreshold = 0;
        public const bool C_Default_LogRetentionEnforced = false;

        #endregion ----------------------------------------------------------------

        #region "Debug Section Ini File Keywords "

        public const string C_MultipleInstances = "MultipleInstances";
        public const string C_Development = "Development";
        public const string C_Debug = "Debug";
        public const string C_Expire = "Expire";
        public const string C_Warning = "Warning";

        public const string C_Cmds = "Cmds";

        /// <summary>
        /// -1 means no expiry: ApplicationIsExpired returns false, and CalculateWarningPeriod
        /// returns int.MaxValue, for any negative period. A warning is given once fewer than 7 days
        /// remain, unless the file says otherwise.
        /// </summary>
        public const int C_Default_ExpirationPeriod = -1;
        public const int C_Default_WarningPeriod = 7;
        public const bool C_Default_Debug = false;

        #endregion ---------------------------------------------------------------

        #region "Credentials  Section Ini File Keywords "

        public const string C_QRZ_USERID = "QRZ.USERID";
        public const string C_QRZ_PASSWORD = "QRZ.PASSWORD";
        public const string C_QRZ_RETRIES = "QRZ.RETRIES";
        public const string C_QRZ_DELAY = "QRZ.DELAY";

        public const string C_LOTW_USERID = "LOTW.USERID";
        public const string C_LOTW_PASSWORD = "LOTW.PASSWORD";

      #endregion ---------------------------------------------------------------

        #endregion


        #region "Public Variables" ---------------------

      /// <summary>
      /// True only while ConfigLoad_Section_Display_FormSizeThumbWheel sets TW_SIZE. During that
      /// time TW_SIZE_ValueChanged ignores the programmatic changes instead of writing them back
      /// and reloading the display.
      /// </summary>
      public bool m_ConfigIsLoading = false;
      /// <summary>
      /// Replaced during construction by the Development key of the Debugging section, which
      /// defaults to NO.
      /// </summary>
      public bool m_DevelopmentRelease = false; //Make sure to set when compiling the release!!!
      public bool m_EnableDebugging = false;
      /// <summary>
      /// Both this and m_ExpirationPeriod are replaced during construction from the Warning and
      /// Expire keys. The warning shows once the days left drop below m_WarningPeriod.
      /// </summary>
      public int m_WarningPeriod = 7; //7 days
      public int m_ExpirationPeriod = -1; //-1= Does Not Expire - Initial Value       
      /// <summary>
      /// Replaced at load by the MultipleInstances key. Its default is C_Default_Debug, so a
      /// missing key gives false rather than this initial true.
      /// </summary>
      public bool m_MultipleInstances = true;
      /// <summary>
      /// Loaded from the TestNr key of the Debugging section, default 0.
      /// </summary>
      public int m_TestNumber = 0;
      /// <summary>
      /// Set from Log.Retention.Enforced before the constructor checks whether to run the retention
      /// policy.
      /// </summary>
      public bool m_LogRetentionIsEnforced = false;

      #region "System Variables"

      /// <summary>
      /// The fields in this region are filled by GetInformation_System, which the constructor calls
      /// once outside the designer; nothing in this class refreshes them afterwards.
      /// </summary>
      public BootMode m_BootMode = BootMode.Normal;

      public int m_MonitorCount = 0;

      public bool m_MonitorsSameDisplayFormat = false;

      public bool m_Network = false;

      /// <summary>
      /// Stays null if reading SystemInformation.PowerStatus throws NotImplementedException on the
      /// running platform.
      /// </summary>
      public PowerStatus m_PowerStatus;

      public string m_ComputerName = "";

      public Size m_PrimaryMonitorMaximizedWindowSize = new Size(0, 0);

      public Size m_PrimaryMonitorSize = new Size(0, 0);

      public ScreenOrientation m_ScreenOrientation = ScreenOrientation.Angle0;

      public string m_UserDomainName = "";

      public string m_UserName = "";

      /// <summary>
      /// Size of SystemInformation.VirtualScreen, the rectangle that spans all monitors.
      /// </summary>
      public Size m_VirtualScreenSize;

      public Rectangle m_WorkingArea = new Rectangle();


      #endregion

      #region "Screen Information Variables"

      /// <summary>
      /// Filled with Screen.AllScreens by GetInformation_Screen during construction.
      /// </summary>
      public Screen[] m_AllScreens = new Screen[0];

      /// <summary>
      /// Null until GetInformation_Screen runs, and GetInformation_PrimaryScreen dereferences it,
      /// so that order must hold.
      /// </summary>
      public Screen m_PrimaryScreen = null;

      /// <summary>
      /// Copies of m_PrimaryScreen properties, taken by GetInformation_PrimaryScreen.
      /// </summary>
      public Rectangle m_PrimaryScreen_Bounds = new Rectangle();

      public string m_PrimaryScreen_DeviceName = "";

      public bool m_PrimaryScreen_isPrimary = false;

      public Rectangle m_PrimaryScreen_WorkingArea = new Rectangle();

      #endregion

      #endregion

      #region "Public Controls and Toolsets"

      #region "Tooltips Controls"

      /// <summary>
      /// Each control has two tool tips: the first gives the main hint, and the second, set up as a
      /// balloon with an AutomaticDelay of 5000, adds a secondary note.
      /// </summary>
      public ToolTip toolTip_STD_APP_1;
      public ToolTip toolTip_STD_APP_2;

      #endregion -------------------------------------------------------------

      #endregion -------------------------------------------------------------

      #region "Protected Controls"

      /// <summary>
      /// Size-slot wheel. Its Value is the index appended to the size keys, and its ForeColor marks
      /// the mode: red for editing the number of slots, ControlText for picking the current slot.
      /// </summary>
      protected NumericUpDown TW_SIZE;
      /// <summary>
      /// A left click saves size and location for the current slot; a right click toggles the
      /// scroll bars.
      /// </summary>
      protected Button B_SIZE;

      #endregion


      /// <summary>
      /// These four properties read and write the matching fields directly;
      /// ConfigLoad_Section_Debugging overwrites those fields during construction.
      /// </summary>
      public bool DevelopmentRelease
      {
         get
         {
            return m_DevelopmentRelease;
         }
         set
         {
            m_DevelopmentRelease = value;

         }
      }
      public bool EnableDebugging
      {
         get
         {
            return m_EnableDebugging;
         }
         set
         {
            m_EnableDebugging = value;
         }
      }
      public int ExpirationPeriod
      {
         get
         {
            return m_ExpirationPeriod;
         }
         set
         {
            m_ExpirationPeriod = value;
         }
      }
      public int WarningPeriod
      {
         get
         {
            return m_WarningPeriod;
         }
         set
         {
            m_WarningPeriod = value;
         }
      }

      /// <summary>
      /// InitializeComponent creates TW_SIZE and B_SIZE and wires the Load and FormClosing handlers
      /// before StdAppInitialize runs. Because StdAppInitialize calls the virtual ConfigLoad_Data,
      /// a derived override runs here, before the derived constructor's own body.
      /// </summary>
      public StdApp() 
        {
            InitializeComponent();

            StdAppInitialize();
        }

        /// <summary>
        /// Declared with new, so it hides rather than overrides the base method. It only forwards
        /// the arguments, so a call through either type ends in BasicApp.Process_Command_Line.
        /// </summary>
        public new void Process_Command_Line(string[] theArgs)
        {
            base.Process_Command_Line(theArgs);
        }

        /// <summary>
        /// Does nothing in the designer. Otherwise the order matters: ConfigLoad_Data sets
        /// m_LogRetentionIsEnforced, which the retention check then reads. The form half of the
        /// configuration is left to the Load event.
        /// </summary>
        public  void StdAppInitialize()
        {
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                // Get System Information
                GetInformation_System();

                //Load up the configuration information
                ConfigLoad_Data();

               // Retention runs once per construction, after the Logging section has been read;
               // with the key at NO, nothing is deleted or archived.
               if (m_LogRetentionIsEnforced)
                  EnforceFileRetentionPolicy();

            }
        }

        /// <summary>
        /// Copies SystemInformation values into the public fields and then reads the screens.
        /// GetInformation_Screen must come before GetInformation_PrimaryScreen because the latter
        /// reads m_PrimaryScreen.
        /// </summary>
        public void GetInformation_System()
        {
			m_BootMode = SystemInformation.BootMode;

            m_ComputerName = SystemInformation.ComputerName;

            m_MonitorCount = SystemInformation.MonitorCount;

            m_MonitorsSameDisplayFormat = SystemInformation.MonitorsSameDisplayFormat;

            m_Network = SystemInformation.Network;

            // Some runtimes throw NotImplementedException here. It is caught so construction
            // continues, and m_PowerStatus keeps its previous value.
            try { m_PowerStatus = SystemInformation.PowerStatus; } catch (NotImplementedException) { }

            m_PrimaryMonitorMaximizedWindowSize = SystemInformation.PrimaryMonitorMaximizedWindowSize;

            m_PrimaryMonitorSize = SystemInformation.PrimaryMonitorSize;

            m_ScreenOrientation = SystemInformation.ScreenOrientation;

            m_UserDomainName = SystemInformation.UserDomainName;

            m_UserName = SystemInformation.UserName;

            m_VirtualScreenSize = SystemInformation.VirtualScreen.Size;

            m_WorkingArea = SystemInformation.WorkingArea;

            GetInformation_Screen();
            GetInformation_PrimaryScreen();
        }

        public void GetInformation_Screen()
        {
            m_AllScreens = Screen.AllScreens;

            m_PrimaryScreen = Screen.PrimaryScreen;
        }

        /// <summary>
        /// Reads Bounds, DeviceName, Primary and WorkingArea from m_PrimaryScreen, so calling it
        /// before GetInformation_Screen throws NullReferenceException.
        /// </summary>
        public void GetInformation_PrimaryScreen()
        {
            m_PrimaryScreen_Bounds = m_PrimaryScreen.Bounds;

            m_PrimaryScreen_DeviceName = m_PrimaryScreen.DeviceName;

            m_PrimaryScreen_isPrimary = m_PrimaryScreen.Primary;

            m_PrimaryScreen_WorkingArea = m_PrimaryScreen.WorkingArea;
        }

      /// <summary>
      /// Process Logging Files per Current Configuration
      /// </summary>
      public void EnforceFileRetentionPolicy()
      {
         // Each action string has the form action,source,target,pattern,days,count. A Delete entry
         // first removes files older than days, then trims what is left to the newest count; an
         // Archive entry moves the files instead. The count pass therefore sees only the files
         // that survived the age pass.
         ArrayList actions = Process_Action_Items();

         foreach (string str in actions)
         {
            ArrayList actionItems = Decode_Action_Item(str);

            // Decode_Action_Item journals a malformed entry and returns an empty list for it, so
            // such entries are skipped here.
            if (actionItems.Count > 0)
            {
               string action = actionItems[0].ToString();

               // The action word is the key prefix before the first dot. Any word other than
               // Delete or Archive falls to the default and does nothing.
               switch (action)
               {
                  case "Delete":
                           Enforce_File_Retention_Days(actionItems);
                           Enforce_File_Retention_Count(actionItems);
                           break;

                  case "Archive":
                           Enforce_File_Archival_Days(actionItems);
                           Enforce_File_Archival_Count(actionItems);
                           break;
                  default:
                     break;
               }
            }
         }
      }

      /// <summary>
      /// Build a List with Entries Consisting of:Action, Directory, Days, Count
      /// </summary>
      private ArrayList Process_Action_Items()
      {
         // Collects Delete.* keys before Archive.* keys, so all deletions run before any
         // archiving. Each result is the key prefix plus the raw value; for example, key
         // "Delete.Logs" with value "Logs,,\.log$,30,10" gives "Delete,Logs,,\.log$,30,10".
         ArrayList actionItems = new ArrayList();

         ArrayList keyList = null;
         keyList = Globals.ConfigFile.GetKeys(C_Section_Logging, @"Delete\..*");

         foreach (string key in keyList)
         {
            // The key must contain a dot: for a key without one, IndexOf returns -1 and Substring
            // throws ArgumentOutOfRangeException.
            int index = key.IndexOf(".");
            string action = key.Substring( 0, index);
            string parameter = Globals.ConfigFile.GetParameter(C_Section_Logging, key);
            actionItems.Add(string.Format("{0},{1}", action, parameter));
         }

         keyList = Globals.ConfigFile.GetKeys(C_Section_Logging, @"Archive\..*");

         foreach (string key in keyList)
         {
            int index = key.IndexOf(".");
            string action = key.Substring(0, index);
            string parameter = Globals.ConfigFile.GetParameter(C_Section_Logging, key);
            actionItems.Add(string.Format("{0},{1}", action, parameter));
         }

         return actionItems;
      }

      /// <summary>
      /// Deconstruct a Action Item into Action, Source Directory, Target Directory, File Pattern, File Retention Days, File Retention Count
      /// </summary>
      /// <param name="theActionItem"></param>
      private ArrayList Decode_Action_Item(string theActionItem)
      {
         // Splits the line on every comma and accepts exactly six fields; any other count journals
         // "Invalid Action" and returns an empty list. A comma inside the pattern, as in
         // "\d{1,3}", adds a field and so rejects the whole entry. Empty fields are kept, so an
         // unused target can be left blank.
         ArrayList items = new ArrayList();

         string[] fields = theActionItem.Split(new char[] { ',' });

         string action = "";
         string directory = "";
         string targetdirectory = "";
         string pattern = "";
         string s_days = "";
         string s_counts = "";

         string str;
         int count = fields.Length;
         switch(count)
         {
            case 6:
               action          = fields[0];
               directory       = fields[1];
               targetdirectory = fields[2];
               pattern         = fields[3];
               s_days          = fields[4];
               s_counts        = fields[5];
               items.Add(action);
               items.Add(directory);
               items.Add(targetdirectory);
               items.Add(pattern);
               items.Add(s_days);
               items.Add(s_counts);
               break;

            default:
              str = string.Format("Invalid Action: {0}\r\n", theActionItem);
              Globals.Journal.WriteTS(str, 9999);
              break;
         }

         return items;
      }

      /// <summary>
      /// Delete Older Files
      /// </summary>
      /// <param name="theActionList"></param>
      private void Enforce_File_Retention_Days(ArrayList theActionList)
      {
         // Fields are read by position, in the order Decode_Action_Item built them. days parses
         // with -1 as the fallback, and any negative value switches the age pass off; 0 deletes
         // every matching file whose last write is before now.
         string action = theActionList[0].ToString();
         string directory = theActionList[1].ToString();
         string target = theActionList[2].ToString();
         string pattern = theActionList[3].ToString();
         string s_days = theActionList[4].ToString();
         string s_counts = theActionList[5].ToString();

         int days = CONV_LIB.Conv.ConvertToInt32(s_days, -1);

         int counts = CONV_LIB.Conv.ConvertToInt32(s_counts, -1);

         string theDirectory = "";

         // A drive prefix such as "D:\" anywhere in the value marks an absolute path. Otherwise
         // the value is taken relative to Globals.Directory after its leading and trailing
         // backslashes are trimmed, so "\Logs\" becomes Globals.Directory + "\Logs".
         string drivePattern = @"\w:\\";
         if(Regex.IsMatch(directory, drivePattern))
            theDirectory = directory;
         else
            theDirectory = Globals.Directory + "\\" + directory.Trim(new char[] { '\\' });

         if (days >= 0)
         {
            if (Directory.Exists(theDirectory))
            {
               // The days become a whole-day TimeSpan; 30, for example, gives 30.00:00:00.
               // Clean_Folder then deletes matching files whose last write is strictly older than
               // that.
               TimeSpan fileAge = new TimeSpan(days, 0, 0, 0);
               Clean_Folder(theDirectory, fileAge, pattern);
            }
            else
            {
               string str = string.Format(@"Directory Does Not Exist: {0}" + "\r\n", theDirectory);
               Globals.Journal.WriteTS(str, 9999);
            }
         }
      }

      /// <summary>
      /// Archive Older Files
      /// </summary>
      /// <param name="theActionList"></param>
      private void Enforce_File_Archival_Days(ArrayList theActionList)
      {
         // Works like the retention pass, but it resolves both source and target with the
         // drive-prefix rule and has Archive_Folder move the qualifying files. The target
         // directory is created only when a file is actually moved.
         string action = theActionList[0].ToString();
         string directory = theActionList[1].ToString();
         string target = theActionList[2].ToString();
         string pattern = theActionList[3].ToString();
         string s_days = theActionList[4].ToString();
         string s_counts = theActionList[5].ToString();

         int days = CONV_LIB.Conv.ConvertToInt32(s_days, -1);

         int counts = CONV_LIB.Conv.ConvertToInt32(s_counts, -1);

         string theDirectory = "";
         string theTargetDirectory = "";

         // Source Directory
         string drivePattern = @"\w:\\";
         if(Regex.IsMatch(directory, drivePattern))
            theDirectory = directory;
         else
            theDirectory = Globals.Directory + "\\" + directory.Trim(new char[] { '\\' });

         // Target Directory
         if (Regex.IsMatch(target, drivePattern))
            theTargetDirectory = target;
         else
            theTargetDirectory = Globals.Directory + "\\" + target.Trim(new char[] { '\\' });

         if (days >= 0)
         {
            if (Directory.Exists(theDirectory))
            {
               TimeSpan fileAge = new TimeSpan(days, 0, 0, 0);
               Archive_Folder(theDirectory, theTargetDirectory, fileAge, pattern);
            }
            else
            {
               string str = string.Format(@"Directory Does Not Exist: {0}" + "\r\n", theDirectory);
               Globals.Journal.WriteTS(str, 9999);
            }
         }
      }

      /// <summary>
      /// Keeps the newest count matching files in the source and deletes the rest. count parses
      /// with -1 as the fallback and any negative value disables the pass; 0 deletes every matching
      /// file.
      /// </summary>
      private void Enforce_File_Retention_Count(ArrayList theActionList)
      {
         string action = theActionList[0].ToString();
         string directory = theActionList[1].ToString();
         string target = theActionList[2].ToString();
         string pattern = theActionList[3].ToString();
         string s_days = theActionList[4].ToString();
         string s_counts = theActionList[5].ToString();

         int days = CONV_LIB.Conv.ConvertToInt32(s_days, -1);

         int counts = CONV_LIB.Conv.ConvertToInt32(s_counts, -1);

         string theDirectory = "";

         // Source Directory
         string drivePattern = @"\w:\\";
         if(Regex.IsMatch(directory, drivePattern))
            theDirectory = directory;
         else
            theDirectory = Globals.Directory + "\\" + directory.Trim(new char[] { '\\' });

         if (counts >= 0)
         {
            if (Directory.Exists(theDirectory))
            {
               string[] fileEntries = Directory.GetFiles(theDirectory);
               ArrayList fileList = new ArrayList();

               foreach (string fileName in fileEntries)
               {
                  // Matching here is case-sensitive and unanchored, unlike Clean_Folder, which
                  // ignores case. A pattern "log" therefore selects "catalog.txt" but not
                  // "LOG.TXT".
                  if (Regex.IsMatch(Path.GetFileName(fileName), pattern))
                  {
                     fileList.Add(fileName);
                  }
               }

               // Once the list is sorted newest first, indices from counts upward hold the oldest
               // files. For example, 12 matches and a count of 10 delete indices 10 and 11, the
               // two oldest.
               Sort_File_List(ref fileList);

               int count = fileList.Count;
               if (count > counts)
               {
                  for (int i = counts; i < count; i++)
                  {
                     string filename = fileList[i].ToString();
                     // The existence check skips files that vanished after the listing. A failed
                     // delete is journaled and the loop moves on to the next file.
                     if (File.Exists(filename))
                     {
                        try
                        {
                           File.Delete(filename);
                        }
                        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                        {
                           Globals.Journal.WriteTS(string.Format("File Not Deleted: {0}\r\n  {1}\r\n", filename, ex.Message), 9999);
                           continue;
                        }
                        string str = string.Format(@"File Deleted: {0}" + "\r\n", filename);
                        Globals.Journal.WriteTS(str, 9999);
                     }
                  }
               }
            }
            else
            {
               string str = string.Format(@"Directory Does Not Exist: {0}" + "\r\n", theDirectory);
               Globals.Journal.WriteTS(str, 9999);
            }
         }
      }

      /// <summary>
      /// Counterpart of Enforce_File_Retention_Count: the files beyond the newest count are moved
      /// into the resolved target directory instead of being deleted.
      /// </summary>
      private void Enforce_File_Archival_Count(ArrayList theActionList)
      {
         string action = theActionList[0].ToString();
         string directory = theActionList[1].ToString();
         string target = theActionList[2].ToString();
         string pattern = theActionList[3].ToString();
         string s_days = theActionList[4].ToString();
         string s_counts = theActionList[5].ToString();

         int days = CONV_LIB.Conv.ConvertToInt32(s_days, -1);

         int counts = CONV_LIB.Conv.ConvertToInt32(s_counts, -1);

         string theDirectory = "";
         string theTargetDirectory = "";

         // Source Directory
         string drivePattern = @"\w:\\";
         if(Regex.IsMatch(directory, drivePattern))
            theDirectory = directory;
         else
            theDirectory = Globals.Directory + "\\" + directory.Trim(new char[] { '\\' });

         // Target Directory
         if (Regex.IsMatch(target, drivePattern))
            theTargetDirectory = target;
         else
            theTargetDirectory = Globals.Directory + "\\" + target.Trim(new char[] { '\\' });

         if (counts >= 0)
         {
            if (Directory.Exists(theDirectory))
            {
               string[] fileEntries = Directory.GetFiles(theDirectory);
               ArrayList fileList = new ArrayList();

               foreach (string fileName in fileEntries)
               {
                  if (Regex.IsMatch(Path.GetFileName(fileName), pattern))
                  {
                     fileList.Add(fileName);
                  }
               }

               Sort_File_List(ref fileList);

               int count = fileList.Count;
               if (count > counts)
               {
                  for (int i = counts; i < count; i++)
                  {
                     string filename = fileList[i].ToString();
                     string basename = Path.GetFileName(filename);
                     // Files keep their base name in the target, and File.Copy with overwrite
                     // replaces an earlier archived file of the same name.
                     string resultname = theTargetDirectory + "\\" + basename;

                     if(!Directory.Exists(theTargetDirectory))
                        Directory.CreateDirectory(theTargetDirectory);
                     
                     // Copy, then delete: if the delete fails after a successful copy, the file
                     // exists in both places and the failure is journaled as not archived.
                     try
                     {
                        File.Copy(filename, resultname, true);
                        File.Delete(filename);
                     }
                     catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                     {
                        Globals.Journal.WriteTS(string.Format("File Not Archived: {0}\r\n  {1}\r\n", filename, ex.Message), 9999);
                        continue;
                     }
                     string str = string.Format("File Archived: {0}\r\n  From: {1}\r\n  To:   {2}\r\n", 
                                                 basename, 
                                                 theDirectory, 
                                                 target);
                     Globals.Journal.WriteTS(str, 9999);
                  }
               }
            }
            else
            {
               string str = string.Format(@"Directory Does Not Exist: {0}" + "\r\n", theDirectory);
               Globals.Journal.WriteTS(str, 9999);
            }
         }
      }

      /// <summary>
      /// Delete Files in a Directory Older than a specific Age
      /// </summary>
      /// <param name="theDirectory"></param>
      /// <param name="theFileAge"></param>
      /// <param name="thePattern"></param>
      private void Clean_Folder(string theDirectory, TimeSpan theFileAge, string thePattern = @".*")
      {
         // An empty pattern becomes ".*", which matches every file name. Matching is
         // case-insensitive and unanchored, so ^ and $ are needed to pin the whole name. Only the
         // directory's own files are examined; subdirectories are left alone.
         string pattern = (thePattern == string.Empty) ? @".*" : thePattern;

         if (Directory.Exists(theDirectory))
         {
            string[] fileEntries = Directory.GetFiles(theDirectory);

             foreach (string fileName in fileEntries)
               {
                  Match m = Regex.Match(Path.GetFileName(fileName), pattern, RegexOptions.IgnoreCase);

                  if (m.Success)
                  {
                     DateTime lastWriteTime = File.GetLastWriteTime(fileName);
                     // Age is measured from the local last-write time to local DateTime.Now, and
                     // it must exceed theFileAge strictly.
                     TimeSpan age = DateTime.Now - lastWriteTime;
                     if (age > theFileAge)
                     {
                        try
                        {
                           File.Delete(fileName);
                        }
                        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                        {
                           Globals.Journal.WriteTS(string.Format("File Not Deleted: {0}\r\n  {1}\r\n", fileName, ex.Message), 9999);
                           continue;
                        }
                        string str = string.Format("File Deleted:\r\n {0}\r\n", fileName);
                        Globals.Journal.WriteTS(str, 9999);
                     }
                  }
            }
         }
      }

      /// <summary>
      /// Move Files in a Directory Older than a specific Age to a Target Directory
      /// </summary>
      /// <param name="theSourceDirectory"></param>
      /// <param name="theTargetDirectory"></param>
      /// <param name="theFileAge"></param>
      /// <param name="thePattern"></param>
      private void Archive_Folder(string theSourceDirectory, string theTargetDirectory, TimeSpan theFileAge, string thePattern = @".*")
      {
         // Uses the same selection rules as Clean_Folder, but each qualifying file is copied into
         // theTargetDirectory, overwriting a file of the same name there, and then deleted from
         // the source. The target is created on first use.
         string pattern = (thePattern == string.Empty) ? @".*" : thePattern;

         if (Directory.Exists(theSourceDirectory))
         {
            string[] fileEntries = Directory.GetFiles(theSourceDirectory);

            foreach (string fileName in fileEntries)
            {
               Match m = Regex.Match(Path.GetFileName(fileName), pattern, RegexOptions.IgnoreCase);

               if (m.Success)
               {
                  DateTime lastWriteTime = File.GetLastWriteTime(fileName);
                  TimeSpan age = DateTime.Now - lastWriteTime;
                  if (age > theFileAge)
                  {
                      string basename = Path.GetFileName(fileName);
                      string resultname = theTargetDirectory + "\\" + basename;

                      if (!Directory.Exists(theTargetDirectory))
                          Directory.CreateDirectory(theTargetDirectory);

                      try
                      {
                         File.Copy(fileName, resultname, true);
                         File.Delete(fileName);
                      }
                      catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                      {
                         Globals.Journal.WriteTS(string.Format("File Not Archived: {0}\r\n  {1}\r\n", fileName, ex.Message), 9999);
                         continue;
                      }
                      string str = string.Format("File Archive: {0}\r\n  From: {1}\r\n  To:   {2}\r\n",
                                                  basename,
                                                  theSourceDirectory,
                                                  theTargetDirectory);
                      Globals.Journal.WriteTS(str, 9999);
                  }
               }
            }
         }
      }

        /// <summary>
        /// Sort a FileList based on File Dates, Latest File is at the Top of the List
        /// </summary>
        /// <param name="theFileList"></param>
        static void Sort_File_List(ref ArrayList theFileList)
      {
         // Bubble sort on last-write time, newest first; passes repeat until one makes no swap. A
         // pair is swapped only when the first is strictly older, so files with equal times keep
         // their order. Each comparison reads both times from disk, so n files can take on the
         // order of n squared file-system reads.
         bool isSorted = false;

         while (!isSorted)
         {
            isSorted = true;

            for (int i = 0; i < (theFileList.Count - 1); i++)
            {
               DateTime dt1 = File.GetLastWriteTime(theFileList[i].ToString());
               DateTime dt2 = File.GetLastWriteTime(theFileList[i + 1].ToString());

               if (dt1 < dt2)
               {
                  string item = theFileList[i].ToString();
                  theFileList[i] = theFileList[i + 1];
                  theFileList[i + 1] = item;
                  isSorted = false;
               }
            }
         }
      }

      /// <summary>
      /// Clear All Controls and Rebuild the form from scratch
      /// </summary>
      protected  void ResetControls_StdApp()
      {
         // Removes every control, lets BasicApp reset its own state, then reruns
         // InitializeComponent, which creates new TW_SIZE, B_SIZE and tool tips and wires their
         // handlers again. Display settings are not reloaded here.
         Controls.Clear();

         base.ResetControls();

         InitializeComponent();
      }

      /// <summary>
      /// Determine Whether a Development Release of the Application is being executed after a certain date
      /// </summary>
      public  bool ApplicationIsExpired()
        {
            // Age is counted in whole days since the executable's last write, because
            // TimeSpan.Days truncates. With an Expire of 30, an age of 29 days 23 hours gives 29,
            // and since 30 > 29 the application has not expired; at 30 full days that test fails
            // and expiry is reported. A negative period never expires.
            string srcPath = Application.ExecutablePath;
            DateTime LastModfiedDateTime = new FileInfo(srcPath).LastWriteTime;
            DateTime m_LastestDateTime = DateTime.Now;
            TimeSpan span = m_LastestDateTime - LastModfiedDateTime;
            int span_int = span.Days;

            if (m_ExpirationPeriod < 0)
                return false;   // Does Not Expire
            else if (m_ExpirationPeriod > span_int)
                return false;   // Does Not Expire
            else
                return true;    // A Development Release is Being Executed
        }

        /// <summary>
        /// Calculate Number of days till the Application Will "Self Destruct"
        /// </summary>
        public int CalculateWarningPeriod()
        {
            // Returns the period minus the same whole-day age; Expire 30 and age 25, for example,
            // give 5, and the result turns negative after expiry. A negative period returns
            // int.MaxValue, which no warning threshold can exceed.
            string srcPath = Application.ExecutablePath; 
            DateTime LastModfiedDateTime = new FileInfo(srcPath).LastWriteTime;
            DateTime m_LastestDateTime = DateTime.Now;
            TimeSpan span = m_LastestDateTime - LastModfiedDateTime;
            int span_int = span.Days;

            int m_days_to_live = m_ExpirationPeriod - span_int;

            if (m_ExpirationPeriod < 0)  // Does Not Expire
                return int.MaxValue;
            else
                return m_days_to_live;   // Days to Go
        }

        /// <summary>
        /// Expiry is checked first; when it triggers, the process exits, so the warning is never
        /// reached.
        /// </summary>
        private  void Display_Notices()
        {
            Display_Message_Expiration();
            Display_Message_ExpirationWarning();
        }

        /// <summary>
        /// Shows a modal notice, then ends the process; Environment.Exit(0) terminates it whether
        /// or not Application.Exit has already stopped the message loop.
        /// </summary>
        public  void Display_Message_Expiration()
        {
            if (ApplicationIsExpired())
            {
                string str = "APPLICATION HAS EXPIRED\r\n" +
                                "Download A More Recent Version\r\n" +
                                "from the Developer's WEB Site NOW!";

                MessageBox.Show(str);

                CancelEventArgs e = new CancelEventArgs();
                Application.Exit(e);
                Environment.Exit(0); // Mono: the next MessageBox takes the quit message
            }
        }

        /// <summary>
        /// Warns when the days left fall below m_WarningPeriod, as when 5 &lt; 7. With no expiry,
        /// the int.MaxValue result never triggers it.
        /// </summary>
        public  void Display_Message_ExpirationWarning()
        {
            int days = CalculateWarningPeriod();

            if (days < m_WarningPeriod)
            {
                string str = string.Format("APPLICATION WILL EXPIRE IN {0} DAYS\r\n" +
                                            "Download A More Recent Version\r\n" +
                                            "from the Developer's WEB Site SOON!", days);

                MessageBox.Show(str);
            }
        }

      #region "Configuration File Processing" *******************************
      /// <summary>
      /// Loads the form half of the configuration, since the data half already ran in the
      /// constructor. It then shows the expiry notices and calls ActivateContextHelp for the whole
      /// form.
      /// </summary>
      private void  STD_APP_Form_Load(object sender, EventArgs e)
        {
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
               ConfigLoad_Form();

               // Perform Various Minor Display Changes Based On Configuration Date
               Display_Notices();
               ActivateContextHelp(this, "");
            }
        }

      /// <summary>
      /// Writes the display settings back to Globals.ConfigFile before stamping its update time.
      /// ConfigSave_Data is empty at this level, so only the Display section changes unless a
      /// subclass adds more.
      /// </summary>
      private void STD_APP_FormClosing(object sender, FormClosingEventArgs e)
      {
         // Save Current Configuration Information
         ConfigSave();
         Globals.ConfigFile.SetUpdateDateTime();
      }

      /// <summary>
      /// ConfigUpdate_Display_FormSize_MaximumIndex
      /// </summary>
      private  void ConfigUpdate_Display_FormSize_MaximumIndex()
      {
         // Writes the wheel's current Value, not its Maximum, as the number of sizes.
         // TW_SIZE_ValueChanged calls this right after raising Maximum to Value + 1 in edit mode.
         string section = "Display";
         Globals.ConfigFile.SetParameter(section,
                                     C_Sizes,
                                     TW_SIZE.Value.ToString(),
                                     "Maximum Number of Form Sizes",
                                     41);
      }

      /// <summary>
      /// ConfigUpdate_Display_FormSize_CurrentIndex
      /// </summary>
      private  void ConfigUpdate_Display_FormSize_CurrentIndex()
      {
         // Persists the selected slot before TW_SIZE_ValueChanged calls
         // ConfigLoad_Section_Display. That reload reads CurrentSize back into the wheel, so
         // without this write it would return the wheel to the old index.
         string section = "Display";
         Globals.ConfigFile.SetParameter(section,
                                     C_CurrentSize,
                                     TW_SIZE.Value.ToString(),
                                     "Current ThumbWheel Size Index",
                                     41);
      }

      /// <summary>
      /// ConfigLoad - Load all Configuration Data from Initialization File
      /// </summary>
      protected virtual bool ConfigLoad()
        {
            // &= does not short-circuit, so every step runs even after one returns false, and the
            // result is true only if all succeed. Data settings load before form settings, as the
            // note below requires.
            bool status = true;

            // CAUTION!  Order of Processing MUST Begin with this method
           status &= ConfigLoad_Data();

            #region "Form Configuration Information"

            status &= ConfigLoad_Form();

         #endregion ---------------------------------------------------

         return status;
        }

      /// <summary>
      /// Loads Logging, then Debugging. Because the constructor calls it, an override cannot count
      /// on the form being shown or on fields that a derived constructor sets later.
      /// </summary>
      protected virtual bool ConfigLoad_Data()
        {
            bool status = true;

            #region "Logging Section"

            status &= ConfigLoad_Section_Logging();

            #endregion ---------------------------

            #region "Debugging Section"

            status &= ConfigLoad_Section_Debugging();

            #endregion ---------------------------

            return status;
        }

      /// <summary>
      /// Covers only the Display section here. It is called from Load and again when the wheel
      /// leaves edit mode.
      /// </summary>
      protected virtual bool ConfigLoad_Form()
        {
            bool status = true;

            #region "Display Section"

            status &= ConfigLoad_Section_Display();

            #endregion ---------------------------

            return status;
        }

      /// <summary>
      /// The wheel must load first, because FormSize uses TW_SIZE.Value to choose which indexed
      /// keys to read. Location is applied before size, and colour last.
      /// </summary>
      protected virtual bool ConfigLoad_Section_Display()
      {
         bool status = true;

         status &= ConfigLoad_Section_Display_FormSizeThumbWheel();
         status &= ConfigLoad_Section_Display_FormLocation();
         status &= ConfigLoad_Section_Display_FormSize();
         status &= ConfigLoad_Section_Display_FormColor();

         return status;
      }
      /// <summary>
      /// Setting Maximum can itself change Value and raise ValueChanged, which the flag silences.
      /// For example, a missing Sizes with CurrentSize "9" gives Maximum 6 and Value clamped to 6.
      /// A negative CurrentSize passes the clamp and makes the Value setter throw
      /// ArgumentOutOfRangeException, since Minimum is 0.
      /// </summary>
      private  bool ConfigLoad_Section_Display_FormSizeThumbWheel()
      {
         bool status = true;

         m_ConfigIsLoading = true;

         TW_SIZE.Minimum = 0;
         TW_SIZE.Maximum = Conv.StringToInt32(Globals.ConfigFile.GetParameter("Display", C_Sizes),
                                        C_Default_Sizes);

         int current = Conv.StringToInt32(Globals.ConfigFile.GetParameter("Display", C_CurrentSize),
                                        C_Default_Sizes);

         TW_SIZE.Value = (current <= TW_SIZE.Maximum) ? current : TW_SIZE.Maximum;

         m_ConfigIsLoading = false;

         return status;
      }

      /// <summary>
      /// Form.Location holds "x,y". A value without a comma throws IndexOutOfRangeException at
      /// array[1], and non-numeric parts fall back to 10. The older X and Y keys are read only when
      /// Form.Location is empty. Finally, the point moves to (10,10) if no screen's working area
      /// contains it.
      /// </summary>
      protected virtual bool ConfigLoad_Section_Display_FormLocation()
        {
            bool status = true;
            Point point = new Point(0, 0);


            string location = Globals.ConfigFile.GetParameter("Display", C_FormLocation);

            // If Form Location does not exist, then check for older configuration file format
            if (location != string.Empty)
            {
                string[] array = location.Split(new char[] { ',' });
                string x_str = array[0];
                string y_str = array[1];

                point.X = Conv.StringToInt32(x_str, C_Default_PositionX);
                point.Y = Conv.StringToInt32(y_str, C_Default_PositionY);
            }
            else
            {
                point.X = Conv.StringToInt32(Globals.ConfigFile.GetParameter("Display", C_FormLocationX),
                                             C_Default_PositionX);
                point.Y = Conv.StringToInt32(Globals.ConfigFile.GetParameter("Display", C_FormLocationY),
                                             C_Default_PositionY);
            }

            point = ForceFormOnScreen(point, C_Default_PositionX, C_Default_PositionY);

            this.Location = point;

            return status;
        }

      /// <summary>
      /// Reads the keys for the current slot; slot 2, for example, uses "ScrollBars.2",
      /// "Form.Size.2" and "ScrollOffset.2". AutoScroll comes from ScrollBars.N, defaults to off,
      /// and is set before the size.
      /// </summary>
      protected virtual bool ConfigLoad_Section_Display_FormSize()
        {
            bool status = true;

            Size scaledSize = new System.Drawing.Size(0, 0);
         int xScroll = 0;
         int yScroll = 0;

            scaledSize.Width = this.Width;  // Need to Set Width initially!

            string current = TW_SIZE.Value.ToString();

            string str_ScrollBars = "ScrollBars." + current;
            string str_Width = "Form.Width." + current;
            string str_Height = "Form.Height." + current;
            string str_Size = "Form.Size." + current;
            string str_Scroll = "ScrollOffset." + current;

            string s_bool = Globals.ConfigFile.GetParameter("Display", str_ScrollBars);
            bool autoScroll = Conv.ConvertToBoolean(s_bool, false);
            this.AutoScroll = autoScroll;


            #region "Primary Form Size Keywords" ------------------------------------

            string str = Globals.ConfigFile.GetParameter("Display", str_Size);

            // Form.Size.N holds "width,height", as ConfigSave_Section_Display_FormSize writes it,
            // and is split on the first character of Conv.CFG_FILE_LIST_SEPERATOR. When it is
            // empty, the older Form.Width.N and Form.Height.N keys are used, defaulting to 400 by
            // 200.
            if (str != string.Empty)
                {
                    string[] array = str.Split(new char[] { Conv.CFG_FILE_LIST_SEPERATOR[0] });

                    string width = array[0];
                    string height = array[1];

                    scaledSize.Width = Conv.StringToInt32(width, C_Default_FormWidth);
                    scaledSize.Height = Conv.StringToInt32(height, C_Default_FormHeight);
                }
                else
                {
                    // Older Form Height and Width Keywords
                    scaledSize.Width = Conv.StringToInt32(Globals.ConfigFile.GetParameter("Display",
                                                                            str_Width),
                                                                            C_Default_FormWidth);

                    scaledSize.Height = Conv.StringToInt32(Globals.ConfigFile.GetParameter("Display",
                                                                                str_Height),
                                                                                C_Default_FormHeight);
                }
            #endregion -------- Primary Form Size Keywords"

            this.Size = scaledSize;


            #region "Form Scroll Offset Keywords"

            // The saved offsets are the positive HorizontalScroll and VerticalScroll values; a
            // missing key means no offset.
            string offset_str = Globals.ConfigFile.GetParameter("Display", str_Scroll);

            if (offset_str == string.Empty)
            {
                xScroll = 0;
                yScroll = 0;
            }
            else
            {
                string[] array = offset_str.Split(new char[] { Conv.CFG_FILE_LIST_SEPERATOR[0] });

                string xScroll_str = array[0];
                string yScroll_str = array[1];

                xScroll = Conv.StringToInt32(xScroll_str, 0);
                yScroll = Conv.StringToInt32(yScroll_str, 0);
            }

         #endregion ---------- Form Scroll Offset Keywords"


            // The display rectangle moves to the negated offsets, so a saved "0,120" becomes
            // (0,-120) and the content shifts up by 120 pixels; the scroll bars are then brought
            // back in line. Nothing is restored when scroll bars are off.
            if (autoScroll)
            {
               SetDisplayRectLocation(-xScroll, -yScroll);
               AdjustFormScrollbars(true);
            }

            return status;
        }

      protected virtual bool ConfigLoad_Section_Display_FormColor()
      {
         bool status = true;

         #region "Form Color Keywords" ------------------------------------

         //--------------------
         string str_Color = "";
         //--------------------

         str_Color = Globals.ConfigFile.GetParameter("Display", C_Form_Color);
         System.Drawing.Color color = System.Drawing.Color.FromName(str_Color);
         // Color.FromName gives an alpha of 255 for opaque known names such as "LightBlue".
         // Unrecognised names, and transparent ones such as "Transparent", have alpha 0 and fall
         // back to White.
         color = (color.A == 255) ? color : System.Drawing.Color.White;
         this.BackColor = color;

         #endregion ---------------- Form Color Keywords"

       return status;
      }

      /// <summary>
      /// Reads Log.Retention.Enforced, default NO, and writes it back as YES or NO, so after the
      /// first run the key exists in the file in that form.
      /// </summary>
      protected virtual bool ConfigLoad_Section_Logging()
      {
         bool status = true;

         #region "Log Retention Keywords" ------------------------------------

         bool LogRetention = Conv.StringToBoolean(Globals.ConfigFile.GetParameter(C_Section_Logging,
                                                                                C_LogRetentionEnforced),
                                                                                C_Default_LogRetentionEnforced);

         m_LogRetentionIsEnforced = LogRetention;

         Globals.ConfigFile.SetParameter(C_Section_Logging, 
                                 C_LogRetentionEnforced,
                                 Conv.BooleanToString(m_LogRetentionIsEnforced, "YES", "NO"),
                                 "",
                                 41);

         #endregion ---------------- Log Retention Keywords"

         return status;
      }

      /// <summary>
      /// Each key is read with a default and written straight back, so after the first run any
      /// missing keys appear in the file with their defaults, such as Expire=-1 and Warning=7.
      /// MultipleInstances also defaults through C_Default_Debug, giving NO.
      /// </summary>
      protected virtual bool ConfigLoad_Section_Debugging()
      {
         bool status = true;
         //------------------------------ ----------------
         string str;
         //---------------------------------------------
         #region "Debugging Section Keywords"

         m_ExpirationPeriod = Conv.StringToInt32(str = Globals.ConfigFile.GetParameter(C_Section_Debugging,
                                                                                C_Expire),
                                                                                C_Default_ExpirationPeriod);

         Globals.ConfigFile.SetParameter(C_Section_Debugging,
                                 C_Expire,
                                 m_ExpirationPeriod.ToString(),
                                 "",
                                 41);
         //---------------------------------------------------
         m_WarningPeriod = Conv.StringToInt32(str = Globals.ConfigFile.GetParameter(C_Section_Debugging,
                                                                                C_Warning),
                                                                                C_Default_WarningPeriod);

         Globals.ConfigFile.SetParameter(C_Section_Debugging,
                                 C_Warning,
                                 m_WarningPeriod.ToString(),
                                 "",
                                 41);

         //---------------------------------------------------
         m_DevelopmentRelease = Conv.ConvertToBoolean(str = Globals.ConfigFile.GetParameter(
                                                                                  C_Section_Debugging,
                                                                                  C_Development), 
                                                                                  C_Default_Debug);

         Globals.ConfigFile.SetParameter(C_Section_Debugging,
                                 C_Development,
                                 Conv.BooleanToString(m_DevelopmentRelease, "YES", "NO"),
                                 "",
                                 41);
         //----------------------------------------------------
         m_MultipleInstances = Conv.ConvertToBoolean(str = Globals.ConfigFile.GetParameter(C_Section_Debugging,
                                                                                  C_MultipleInstances),
                                                                                  C_Default_Debug);

         Globals.ConfigFile.SetParameter(C_Section_Debugging,
                                 C_MultipleInstances,
                                 Conv.BooleanToString(m_MultipleInstances, "YES", "NO"),
                                 "",
                                 41);
         //-----------------------------------------------------
         m_TestNumber = Conv.StringToInt32(str = Globals.ConfigFile.GetParameter(
                                                                                  C_Section_Debugging,
                                                                                  C_TestNr),
                                                                                  0);

         Globals.ConfigFile.SetParameter(C_Section_Debugging,
                                 C_TestNr,
                                 m_TestNumber.ToString(),
                                 "",
                                 41);

         #endregion

         return status;
      }

      /// <summary>
      /// ConfigSave - Save all Configuration Data To the Initialization File
      /// </summary>
      protected virtual bool ConfigSave()
        {
            // Mirrors ConfigLoad: data first, then form, combined with non-short-circuit &=.
            bool status = true;

            #region "Misc. General Information"

            status &= ConfigSave_Data();

            #endregion ---------------------------------------------------

            #region "Form Configuration Information"

            status &= ConfigSave_Form();

            #endregion ---------------------------------------------------

            return status;
        }

      /// <summary>
      /// Returns true without writing anything; it is virtual, so a subclass can add its own
      /// settings here.
      /// </summary>
      protected virtual bool ConfigSave_Data()
        {
            bool status = true;

            return status;
        }

      /// <summary>
      /// Covers only the Display section at this level.
      /// </summary>
      protected virtual bool ConfigSave_Form()
        {
            bool status = true;

            #region "Display Form Section"

            status &= ConfigSave_Section_Display();

            #endregion ---------------------------

            return status;
        }

      /// <summary>
      /// Saves the current slot index, then the size, scroll state and offset for that slot, then
      /// the location and slot count. Both status strings stay empty, so DisplayStatusError always
      /// receives empty strings from here.
      /// </summary>
      protected virtual  bool ConfigSave_Section_Display()
      {
         bool status = true;

         #region "Save Form Location and Size" -----------------------------------
         string function = "Save Form Location and Size";
         DisplayFunction(function);
         string str_status = "";
         string s_status = "";

         // Change Current Size Index
         Globals.ConfigFile.SetParameter("Display", C_CurrentSize, TW_SIZE.Value.ToString(), "Current ThumbWheel Size Index",41);
         //------------------------------------------
         ConfigSave_Section_Display_FormSize();
         //------------------------------------------
         ConfigSave_Section_Display_FormLocation();
         DisplayStatusError(str_status, s_status);
         #endregion ------- Save Form Size and Location"

         return status; 
      }

      /// <summary>
      /// Location is saved as a single "x,y" value, the format the loader prefers over the older
      /// X/Y keys. TW_SIZE.Maximum is also recorded as Sizes.
      /// </summary>
      protected virtual bool ConfigSave_Section_Display_FormLocation()
      {
         bool status = true;

         string val = string.Format("{0},{1}", Location.X, Location.Y);
         Globals.ConfigFile.SetParameter("Display", C_FormLocation, val, "Main Form Location", 41);

         Globals.ConfigFile.SetParameter("Display", C_Sizes, TW_SIZE.Maximum.ToString(), "Main Form Maximum Form Sizes", 41);

         return status;
      }

      /// <summary>
      /// For example, slot 3 with a 640 by 480 form, scroll bars on and a scroll of 120 pixels down
      /// writes Form.Size.3=640,480, ScrollBars.3=YES and ScrollOffset.3=0,120. Width and Height
      /// are the outer form size, the same measure the loader assigns to Size.
      /// </summary>
      protected virtual bool ConfigSave_Section_Display_FormSize()
      {
         bool status = true;

         // Retrieve Current Size Index
         string current = TW_SIZE.Value.ToString();

         // Build Dependent Keywords
         string str_Size = "Form.Size." + current;
         string str_ScrollBars = "ScrollBars." + current;
         string str_Offset = "ScrollOffset." + current;

         string val = string.Format("{0},{1}", Width.ToString(), Height.ToString());
         // Change Current Form Size for a Given Index
         Globals.ConfigFile.SetParameter("Display", str_Size, val, "Form Size:     Size #" + current, 41);

         val = string.Format("{0}", Conv.ConvertToString(AutoScroll, "YES", "NO"));
         // Change ScrollBar Mode for a Given Index
         Globals.ConfigFile.SetParameter("Display", str_ScrollBars, val, "ScrollBars:    Size #" + current, 41);

         val = string.Format("{0},{1}", HorizontalScroll.Value.ToString(), VerticalScroll.Value.ToString());
         // Change Current Scroll Offset for a Given Index
         Globals.ConfigFile.SetParameter("Display", str_Offset, val, "Scroll Offset: Size #" + current, 41);

         return status;
      }
      #endregion **************************************** Configuration File Processing


      /// <summary>
      /// Move a Point back to a default location when it is not on any screen
      /// </summary>
      /// <param name="thePoint"></param>
      /// <param name="theDefault_X_Location"></param>
      /// <param name="theDefault_Y_Location"></param>
      static public Point ForceFormOnScreen(Point thePoint, 
                                            int theDefault_X_Location = C_Default_PositionX, 
                                            int theDefault_Y_Location = C_Default_PositionY)
        {
            // Only the given point, the form's top-left corner when called from the loader, is
            // tested, so a form can still extend past a screen edge. A point outside every working
            // area is replaced by the given defaults.
            Point returnedpoint = thePoint;
            string screen = OnWhichScreen(thePoint);
            if (screen == string.Empty)
            {
                returnedpoint.X = theDefault_X_Location;
                returnedpoint.Y = theDefault_Y_Location;
            }
            return returnedpoint;
        }

      /// <summary>
      /// Describe the Screen whose Working Area contains a Point
      /// </summary>
      /// <param name="thePoint"></param>
      static public string OnWhichScreen(Point thePoint)
        {
            // Returns "" when no working area contains the point. Otherwise the device name is
            // stripped of leading and trailing dots and backslashes and joined with the screen's
            // index and PRI or SEC; "\\.\DISPLAY1" as primary screen 0, for example, gives
            // "DISPLAY1,0,PRI". If several working areas contain the point, the last one wins.
            string settings = "";

            // Get List of All Screens
            Screen[] screens = Screen.AllScreens;

            int i = 0;

            foreach (Screen screen in screens)
            {
                Rectangle screenWorkingArea = screen.WorkingArea;

                if (screenWorkingArea.Contains(thePoint))
                {
                    settings = screen.DeviceName;
                    settings = settings.Trim(new char[] { '.', '\\' });
                    settings += "," + i.ToString();
                    if (screen.Primary)
                        settings += ",PRI";
                    else
                        settings += ",SEC";
                }
                i++;
            }

            return settings;
        }

      /// <summary>
      /// In edit mode (red), each step sets Maximum to Value + 1, so the up arrow can always add
      /// one more slot and the down arrow shrinks the range with it; the current Value is saved as
      /// Sizes. Otherwise the new Value is saved as CurrentSize and the Display settings are
      /// reloaded for that slot. Changes made while the configuration is loading are ignored.
      /// </summary>
      private void TW_SIZE_ValueChanged(object sender, EventArgs e)
      {
         string function = "";
         string str_status = "";
         string s_status = "";

         if (!m_ConfigIsLoading)
         {
            if (TW_SIZE.ForeColor == System.Drawing.Color.Red)
            {
               function = "Change Number of Form Sizes";
               DisplayFunction(function);

               TW_SIZE.Maximum = TW_SIZE.Value + 1;

               ConfigUpdate_Display_FormSize_MaximumIndex();
            }
            else
            {
               function = "Change Form Size";
               DisplayFunction(function);

               ConfigUpdate_Display_FormSize_CurrentIndex();

               ConfigLoad_Section_Display();
            }
            DisplayStatusError(str_status, s_status);
         }
      }

      /// <summary>
      /// A right click toggles the mode. Entering edit mode sets Maximum to Value + 1 and raises
      /// Value to it, and that change fires ValueChanged in red mode, which raises Maximum once
      /// more: Value 3 gives Maximum 4 and Value 4, then Maximum 5, with Sizes stored as 4. Leaving
      /// edit mode restores ControlText and reloads the form settings, which clamps the slot to the
      /// stored count.
      /// </summary>
      private void TW_SIZE_MouseUp(object sender, MouseEventArgs e)
      {
         string function = "";
         string str_status = "";
         string s_status = "";

         if (e.Button == MouseButtons.Right)
         {
            if (TW_SIZE.ForeColor == System.Drawing.SystemColors.ControlText)
            {
               TW_SIZE.ForeColor = System.Drawing.Color.Red;
               TW_SIZE.BackColor = System.Drawing.SystemColors.Control;

               TW_SIZE.Maximum = TW_SIZE.Value + 1;
               TW_SIZE.Value = TW_SIZE.Maximum;

               Globals.ConfigFile.SetParameter("Display", C_Sizes, TW_SIZE.Value.ToString(), "Maximum Number of Form Sizes",41);
               function = "Change Thumbwheel to Set Number of Sizes";
               DisplayFunction(function);
            }
            else
            {
               function = "Change Thumbwheel to Select Current Size";
               DisplayFunction(function);
               TW_SIZE.ForeColor = System.Drawing.SystemColors.ControlText;
               TW_SIZE.BackColor = System.Drawing.SystemColors.Control;

               ConfigLoad_Form();
            }
            DisplayStatusError(str_status, s_status);
         }
      }

      /// <summary>
      /// Saves the size, scroll state, offset and location under the slot shown on the wheel,
      /// together with the slot index and TW_SIZE.Maximum as the slot count.
      /// </summary>
      private void B_SIZE_Click(object sender, EventArgs e)
      {
         string function = "";
         string str_status = "";
         string s_status = "";

         function = string.Format("Save Form Size={0}", TW_SIZE.Value);
         DisplayFunction(function);
         ConfigSave_Section_Display();

         DisplayStatusError(str_status, s_status);
      }

      /// <summary>
      /// A right click toggles AutoScroll and shrinks or grows the form by the system scroll-bar
      /// thickness; with 17-pixel bars, for example, 400 by 200 becomes 383 by 183 when the bars go
      /// off. The new state and size are saved for the current slot immediately, without touching
      /// the location.
      /// </summary>
      private void B_SIZE_MouseUp(object sender, MouseEventArgs e)
      {
         string function = "";
         string str_status = "";
         string s_status = "";
         //-----------------
        
         if (e.Button == MouseButtons.Right)
         {
            if (this.AutoScroll == true)
            {
               AutoScroll = false;
               function = "Toggle Scroll Bars OFF";

               Size scaledSize = this.Size;
               scaledSize.Width -= SystemInformation.VerticalScrollBarWidth;
               this.Size = scaledSize;

               scaledSize.Height -= SystemInformation.HorizontalScrollBarHeight;
               this.Size = scaledSize;

               ConfigSave_Section_Display_FormSize();
            }
            else
            {
               AutoScroll = true;
               function = "Toggle Scroll Bars ON";

               Size scaledSize = this.Size;
               scaledSize.Width += SystemInformation.VerticalScrollBarWidth;
               this.Size = scaledSize;

               scaledSize.Height += SystemInformation.HorizontalScrollBarHeight;
               this.Size = scaledSize;

               ConfigSave_Section_Display_FormSize();
            }
            DisplayFunction(function);
            DisplayStatusError(str_status, s_status);
         }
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
         // Disposes the designer container, which holds both tool tips, before the base class
         // cleans up.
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
            this.toolTip_STD_APP_1 = new System.Windows.Forms.ToolTip(this.components);
            this.B_SIZE = new System.Windows.Forms.Button();
            this.TW_SIZE = new System.Windows.Forms.NumericUpDown();
            this.toolTip_STD_APP_2 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.TW_SIZE)).BeginInit();
            this.SuspendLayout();
            // 
            // B_SIZE
            // 
            this.B_SIZE.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.B_SIZE.Location = new System.Drawing.Point(213, 1);
            this.B_SIZE.Name = "B_SIZE";
            this.B_SIZE.Size = new System.Drawing.Size(43, 22);
            this.B_SIZE.TabIndex = 29;
            this.B_SIZE.Tag = "STD";
            this.B_SIZE.Text = "SIZE";
            this.toolTip_STD_APP_1.SetToolTip(this.B_SIZE, "Save Size and Location of Form\r\nRight Click Toggle Scroll Bars ON/OFF");
            this.toolTip_STD_APP_2.SetToolTip(this.B_SIZE, "Different Sizes Can Be Saved");
            this.B_SIZE.UseVisualStyleBackColor = true;
            this.B_SIZE.Click += new System.EventHandler(this.B_SIZE_Click);
            this.B_SIZE.MouseUp += new System.Windows.Forms.MouseEventHandler(this.B_SIZE_MouseUp);
            // 
            // TW_SIZE
            // 
            this.TW_SIZE.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TW_SIZE.Location = new System.Drawing.Point(174, 2);
            this.TW_SIZE.Name = "TW_SIZE";
            this.TW_SIZE.Size = new System.Drawing.Size(39, 20);
            this.TW_SIZE.TabIndex = 28;
            this.TW_SIZE.Tag = "STD";
            this.TW_SIZE.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip_STD_APP_1.SetToolTip(this.TW_SIZE, "Select Size of Form\r\nRight Click Select Number of Sizes");
            this.toolTip_STD_APP_2.SetToolTip(this.TW_SIZE, "Number of Sizes Configurable in Configuration File");
            this.TW_SIZE.ValueChanged += new System.EventHandler(this.TW_SIZE_ValueChanged);
            this.TW_SIZE.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TW_SIZE_MouseUp);
            // 
            // toolTip_STD_APP_2
            // 
            this.toolTip_STD_APP_2.AutomaticDelay = 5000;
            this.toolTip_STD_APP_2.IsBalloon = true;
            // 
            // StdApp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(342, 89);
            this.Controls.Add(this.B_SIZE);
            this.Controls.Add(this.TW_SIZE);
            this.HelpButton = false;
            this.Name = "StdApp";
            this.Text = "Standard App Form";
            this.toolTipBasicForm1.SetToolTip(this, "Basic Form");
            this.toolTipBasicApp1.SetToolTip(this, "Basic App");
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.STD_APP_FormClosing);
            this.Load += new System.EventHandler(this.STD_APP_Form_Load);
            this.Controls.SetChildIndex(this.TW_SIZE, 0);
            this.Controls.SetChildIndex(this.B_SIZE, 0);
            ((System.ComponentModel.ISupportInitialize)(this.TW_SIZE)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

      }
        #endregion
    }
}
