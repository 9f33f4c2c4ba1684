/*
 * Runs the StdApp form against a fresh temporary folder for each test. Each test writes an
 * STD_APP.ini there, points the static Globals at it and its own journal, and builds the form. It
 * then checks the form's state, the configuration file as saved on disk, and the journal text.
 * Because every test rewrites the shared Globals, the assembly attribute turns off parallel test
 * runs. Protected event methods are called by reflection in place of right clicks and F1, and log
 * retention is driven by files whose write times are set back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

using GLOBALS;
using INICFG_LIB;
using STD_APP;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The Standard App Form, Run as the Start Joins it, in a Fresh Folder
/// </summary>
public class StdAppTests
{
   /// <summary>
   /// xUnit creates a new instance for each test, so each test gets its own folder and never sees
   /// another test's files.
   /// </summary>
   private string m_Directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

   public StdAppTests()
   {
      Directory.CreateDirectory(m_Directory);
   }

   /// <summary>
   /// Point Globals at the Fresh Folder with its Own Configuration File and Journal, as the Start does
   /// </summary>
   private StdApp Start(string theIni, bool theShow = true)
   {
      return Start<StdApp>(theIni, theShow);
   }

   /// <summary>
   /// Globals must be set before new T(), because the constructor already reads and rewrites the
   /// configuration; the tests that pass theShow false check exactly that. The generic form lets
   /// DerivedApp start the same way.
   /// </summary>
   private T Start<T>(string theIni, bool theShow = true) where T : StdApp, new()
   {
      File.WriteAllText(Path.Combine(m_Directory, "STD_APP.ini"), theIni);
      Globals.Directory = m_Directory;
      Globals.ConfigFile = new IniCfg(Path.Combine(m_Directory, "STD_APP.ini"));
      Globals.Journal = new Journal(Path.Combine(m_Directory, "STD_APP.log"));

      T stdApp = new T();
      if (theShow)
      {
         stdApp.Show();
         // The tests have no Application.Run loop, so DoEvents processes the window messages left
         // pending after Show before any assertion runs.
         Application.DoEvents();
      }
      return stdApp;
   }

   private string Ini(string theSection, string theKey)
   {
      // A new IniCfg rereads the file from disk, so the check sees what the form actually saved,
      // not a copy held in memory.
      return new IniCfg(Path.Combine(m_Directory, "STD_APP.ini")).GetParameter(theSection, theKey);
   }

   private string JournalText()
   {
      return File.ReadAllText(Path.Combine(m_Directory, "STD_APP.log"));
   }

   private static T Find<T>(Form theForm, string theName) where T : Control
   {
      // Searches all nested controls; Single throws when the name is missing or appears twice, so
      // every lookup also proves the control exists exactly once.
      return (T)theForm.Controls.Find(theName, true).Single();
   }

   /// <summary>
   /// Raise a Protected Event Method of a Control, as a Mouse or F1 would
   /// </summary>
   private static void Raise(Control theControl, string theMethod, EventArgs theArgs)
   {
      // OnMouseUp and OnHelpRequested are protected on Control, so they are found with NonPublic
      // and invoked here as real input would invoke them.
      typeof(Control).GetMethod(theMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(theControl, new object[] { theArgs });
   }

   /// <summary>
   /// A Form Derived from StdApp that Rebuilds its Controls
   /// </summary>
   private class DerivedApp : StdApp
   {
      public void Rebuild()
      {
         // ResetControls_StdApp is protected, so only a subclass can reach it; this wrapper
         // exposes it to the test.
         ResetControls_StdApp();
      }
   }

   /// <summary>
   /// Right button, one click, at (5,5) inside the control, with no wheel delta.
   /// </summary>
   private static MouseEventArgs RightClick = new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0);

   private static void File_Aged(string thePath, TimeSpan theAge)
   {
      File.WriteAllText(thePath, "");
      // Moving the write time back by theAge makes any age-based retention rule treat the file as
      // that old.
      File.SetLastWriteTime(thePath, DateTime.Now - theAge);
   }

   [Fact]
   public void Start_Places_Form_From_Display_Section()
   {
      // CurrentSize 2 selects the keys ending in ".2", and Sizes sets the thumbwheel maximum to 4.
      using (StdApp stdApp = Start("[Display]\nSizes=4\nCurrentSize=2\nForm.Location=30,40\nForm.Size.2=500,300\n" +
                                   "ScrollBars.2=YES\nScrollOffset.2=0,0\nForm.Color=Red\n"))
      {
         NumericUpDown tw_size = Find<NumericUpDown>(stdApp, "TW_SIZE");
         Assert.Equal(4, tw_size.Maximum);
         Assert.Equal(2, tw_size.Value);
         Assert.Equal(new Point(30, 40), stdApp.Location);
         Assert.Equal(new Size(500, 300), stdApp.Size);
         Assert.True(stdApp.AutoScroll);
         Assert.Equal(Color.Red, stdApp.BackColor);
         Assert.Equal("Standard App Form", stdApp.Text);
         Assert.NotNull(Find<Button>(stdApp, "B_SIZE"));
      }
   }

   [Fact]
   public void Start_Reads_Older_Keys_And_Forces_Form_On_Screen()
   {
      // The split keys Form.Location.X/Y and Form.Width.1/Height.1 are still read. X = -9000 lies
      // off every screen, so the form is expected at the (10,10) fallback. An unknown colour name
      // gives White, and with no Sizes key the maximum is 6.
      using (StdApp stdApp = Start("[Display]\nCurrentSize=1\nForm.Location.X=-9000\nForm.Location.Y=40\n" +
                                   "Form.Width.1=450\nForm.Height.1=250\nForm.Color=NoSuchColor\n"))
      {
         Assert.Equal(6, Find<NumericUpDown>(stdApp, "TW_SIZE").Maximum);
         Assert.Equal(new Point(10, 10), stdApp.Location);
         Assert.Equal(new Size(450, 250), stdApp.Size);
         Assert.False(stdApp.AutoScroll);
         Assert.Equal(Color.White, stdApp.BackColor);
      }
   }

   [Fact]
   public void Start_Writes_Settings_Back_Normalised()
   {
      // Values the form cannot read fall back to defaults and are written back in one fixed form.
      // "soon" becomes -1, "no" and "true" become NO and YES, and the absent TestNr is added as 0.
      using (StdApp stdApp = Start("[Logging]\nLog.Retention.Enforced=no\n[Debugging]\nExpire=soon\nWarning=3\n" +
                                   "Development=true\nMultipleInstances=Yes\n", false))
      {
         Assert.Equal(-1, stdApp.ExpirationPeriod);
         Assert.Equal(3, stdApp.WarningPeriod);
         Assert.True(stdApp.DevelopmentRelease);
         Assert.Equal("NO", Ini("Logging", "Log.Retention.Enforced"));
         Assert.Equal("-1", Ini("Debugging", "Expire"));
         Assert.Equal("3", Ini("Debugging", "Warning"));
         Assert.Equal("YES", Ini("Debugging", "Development"));
         Assert.Equal("YES", Ini("Debugging", "MultipleInstances"));
         Assert.Equal("0", Ini("Debugging", "TestNr"));
      }
   }

   [Fact]
   public void Start_Enforces_Log_Retention_By_Days_And_Count()
   {
      // The folder's name matches both patterns: only the files' names are to be matched
      string logs = Path.Combine(m_Directory, "Logs.txt.log");
      Directory.CreateDirectory(logs);
      File_Aged(Path.Combine(logs, "old.log"), TimeSpan.FromDays(10));
      for (int i = 1; i <= 4; i++)
         File_Aged(Path.Combine(logs, "a" + i + ".log"), TimeSpan.FromDays(i));
      File_Aged(Path.Combine(logs, "t0.txt"), TimeSpan.FromHours(1));
      File_Aged(Path.Combine(logs, "t1.txt"), TimeSpan.FromDays(1));
      File_Aged(Path.Combine(logs, "t3.txt"), TimeSpan.FromDays(3));
      File_Aged(Path.Combine(logs, "t9.txt"), TimeSpan.FromDays(9));

      // Each entry is folder, archive folder, file pattern, then two numbers. For the .log files
      // (5,3): old.log, at 10 days, is older than 5 days, and a4.log is the oldest beyond the
      // three newest, so a1 to a3 remain. For the .txt files (2,1): t3 and t9 are older than 2
      // days, and t1 is beyond the one newest, so only t0 stays.
      using (StdApp stdApp = Start("[Logging]\nLog.Retention.Enforced=YES\n" +
                                   "Delete.Logs=Logs.txt.log,Archive,.*\\.log,5,3\n" +
                                   "Archive.Logs=Logs.txt.log,Archive,.*\\.txt,2,1\n", false))
      {
         Assert.Equal(new[] { "a1.log", "a2.log", "a3.log", "t0.txt" },
                      Directory.GetFiles(logs).Select(Path.GetFileName).OrderBy(f => f));
         // Archive is a relative folder, so it resolves under Globals.Directory.
         Assert.Equal(new[] { "t1.txt", "t3.txt", "t9.txt" },
                      Directory.GetFiles(Path.Combine(m_Directory, "Archive")).Select(Path.GetFileName).OrderBy(f => f));
         string journal = JournalText();
         Assert.Matches(@"File Deleted:\s+\S*old\.log", journal);
         Assert.Matches(@"File Deleted:\s+\S*a4\.log", journal);
         Assert.Contains("File Archive: t3.txt", journal);
         Assert.Contains("File Archived: t1.txt", journal);
      }
   }

   [Fact]
   public void Log_Retention_Journals_Bad_Entries_And_Missing_Folders_And_Waits_For_Enforced()
   {
      File_Aged(Path.Combine(m_Directory, "old.log"), TimeSpan.FromDays(10));
      // Delete.Bad has too few fields and should be journaled as invalid. Delete.Here uses "." for
      // the application folder itself, and Archive.Missing names a folder that does not exist.
      string entries = "Delete.Bad=Logs,.*\nDelete.Here=.,Archive,old\\.log,1,-1\nArchive.Missing=Nope,Archive,.*,1,1\n" +
                       "Delete.Held=Held,Archive,.*\\.log,1,0\nArchive.Held=Held,Archive,.*\\.txt,1,0\n";

      // Files that cannot be deleted, as ones that another instance holds
      string held = Path.Combine(m_Directory, "Held");
      Directory.CreateDirectory(held);
      File_Aged(Path.Combine(held, "held.log"), TimeSpan.FromDays(10));
      File_Aged(Path.Combine(held, "held.txt"), TimeSpan.FromDays(10));
      string files = "\"" + Path.Combine(held, "held.log") + "\" \"" + Path.Combine(held, "held.txt") + "\"";
      // chattr +i marks both files immutable, so deleting or moving them fails. The finally block
      // clears the flag so the files are not left stuck in the temp folder.
      System.Diagnostics.Process.Start("chattr", "+i " + files).WaitForExit();
      try
      {
         // With Log.Retention.Enforced set to NO, nothing is removed, even though the entries are
         // valid.
         using (StdApp stdApp = Start("[Logging]\nLog.Retention.Enforced=NO\n" + entries, false))
            Assert.True(File.Exists(Path.Combine(m_Directory, "old.log")));

         using (StdApp stdApp = Start("[Logging]\nLog.Retention.Enforced=YES\n" + entries, false))
         {
            Assert.False(File.Exists(Path.Combine(m_Directory, "old.log")));
            Assert.Equal(new[] { "held.log", "held.txt" }, Directory.GetFiles(held).Select(Path.GetFileName).OrderBy(f => f));
            string journal = JournalText();
            Assert.Contains("Invalid Action: Delete,Logs,.*", journal);
            Assert.Matches(@"Directory Does Not Exist: .*Nope", journal);
            Assert.Matches(@"File Not Deleted: \S*held\.log", journal);
            Assert.Matches(@"File Not Archived: \S*held\.txt", journal);
            // Neither held file may be reported as deleted or archived after its removal failed.
            Assert.DoesNotMatch(@"File (Deleted:\s+|Archived?: )\S*held", journal);
         }
      }
      finally
      {
         System.Diagnostics.Process.Start("chattr", "-i " + files).WaitForExit();
      }
   }

   [Fact]
   public void Expire_Zero_Has_Expired()
   {
      // Expire=0 counts as already expired.
      using (StdApp stdApp = Start("[Debugging]\nExpire=0\n", false))
         Assert.True(stdApp.ApplicationIsExpired());
   }

   [Fact]
   public void Expiry_Never_At_Minus_One_And_Warns_Inside_Warning_Days()
   {
      using (StdApp stdApp = Start("", false))
      {
         Assert.False(stdApp.ApplicationIsExpired());
         // With Expire at its -1 default, nothing expires, and int.MaxValue stands for no warning.
         Assert.Equal(int.MaxValue, stdApp.CalculateWarningPeriod());
      }

      // The executable's age in whole days; setting Expire three days past it leaves 3 days, which
      // should fall inside the warning period.
      int age = (DateTime.Now - File.GetLastWriteTime(Application.ExecutablePath)).Days;
      using (StdApp stdApp = Start("[Debugging]\nExpire=" + (age + 3) + "\n", false))
      {
         Assert.False(stdApp.ApplicationIsExpired());
         Assert.Equal(3, stdApp.CalculateWarningPeriod());
         Assert.True(stdApp.CalculateWarningPeriod() < stdApp.WarningPeriod);
      }
   }

   [Fact]
   public void Size_Click_Saves_And_Thumbwheel_Loads_Sizes()
   {
      // Form.Size.3 is preset so that moving the thumbwheel to 3 later has a size to load.
      using (StdApp stdApp = Start("[Display]\nForm.Size.3=420,260\nScrollBars.3=YES\n"))
      {
         stdApp.Location = new Point(20, 30);
         // With no Sizes key, the click saves into slot 6 with scroll bars NO and offset 0,0. It
         // also stores the location, CurrentSize and Sizes.
         Find<Button>(stdApp, "B_SIZE").PerformClick();
         Assert.Equal(stdApp.Width + "," + stdApp.Height, Ini("Display", "Form.Size.6"));
         Assert.Equal("NO", Ini("Display", "ScrollBars.6"));
         Assert.Equal("0,0", Ini("Display", "ScrollOffset.6"));
         Assert.Equal("6", Ini("Display", "CurrentSize"));
         Assert.Equal("20,30", Ini("Display", "Form.Location"));
         Assert.Equal("6", Ini("Display", "Sizes"));

         // Setting the value alone, with no click, stores CurrentSize and applies that slot's
         // saved size and scroll setting.
         Find<NumericUpDown>(stdApp, "TW_SIZE").Value = 3;
         Assert.Equal("3", Ini("Display", "CurrentSize"));
         Assert.Equal(new Size(420, 260), stdApp.Size);
         Assert.True(stdApp.AutoScroll);
      }
   }

   [Fact]
   public void Right_Clicks_Set_Number_Of_Sizes_And_Toggle_Scroll_Bars()
   {
      using (StdApp stdApp = Start("[Display]\nSizes=4\nCurrentSize=2\nForm.Size.2=400,200\n"))
      {
         NumericUpDown tw_size = Find<NumericUpDown>(stdApp, "TW_SIZE");
         // A right click on the thumbwheel turns its text red and switches to a mode where the
         // value sets Sizes instead of CurrentSize. The second right click leaves that mode and
         // keeps 4 as the maximum.
         Raise(tw_size, "OnMouseUp", RightClick);
         Assert.Equal(Color.Red, tw_size.ForeColor);
         tw_size.Value = 4;
         Assert.Equal("4", Ini("Display", "Sizes"));
         Assert.Equal("2", Ini("Display", "CurrentSize"));

         Raise(tw_size, "OnMouseUp", RightClick);
         Assert.Equal(SystemColors.ControlText, tw_size.ForeColor);
         Assert.Equal(4, tw_size.Maximum);
         Assert.Equal(2, tw_size.Value);

         Raise(Find<Button>(stdApp, "B_SIZE"), "OnMouseUp", RightClick);
         Assert.True(stdApp.AutoScroll);
         // Turning scroll bars on grows the form by one scroll bar width and height, so the client
         // area keeps its size, and the grown size is saved to slot 2.
         Assert.Equal(new Size(400 + SystemInformation.VerticalScrollBarWidth, 200 + SystemInformation.HorizontalScrollBarHeight),
                      stdApp.Size);
         Assert.Equal("YES", Ini("Display", "ScrollBars.2"));
         Assert.Equal(stdApp.Width + "," + stdApp.Height, Ini("Display", "Form.Size.2"));
      }
   }

   [Fact]
   public void Closing_Saves_Display_And_Stamps_Update_Time()
   {
      // No using block here: Close on a modeless form that has been shown also disposes it.
      StdApp stdApp = Start("");
      stdApp.Location = new Point(50, 60);
      stdApp.Close();
      Assert.Equal("50,60", Ini("Display", "Form.Location"));
      Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", Ini("ConfigControl", "Update.DateTime"));
   }

   [Fact]
   public void Screens_Name_The_Working_Area_Holding_A_Point()
   {
      // A point one pixel inside the primary working area should be named with text ending in
      // ",0,PRI" and returned unchanged. A point on no screen gives "" and the (10,10) fallback.
      Point inside = Screen.PrimaryScreen.WorkingArea.Location + new Size(1, 1);
      Assert.EndsWith(",0,PRI", StdApp.OnWhichScreen(inside));
      Assert.Equal(inside, StdApp.ForceFormOnScreen(inside));

      Point outside = new Point(-5000, -5000);
      Assert.Equal("", StdApp.OnWhichScreen(outside));
      Assert.Equal(new Point(10, 10), StdApp.ForceFormOnScreen(outside));
   }

   [Fact]
   public void Handlers_Show_Function_Status_And_Error_On_Form()
   {
      using (StdApp stdApp = Start(""))
      {
         Label function = Find<Label>(stdApp, "L_FUNCTION");
         // A right click on B_SIZE shows its function, with ON because scroll bars start off.
         Raise(Find<Button>(stdApp, "B_SIZE"), "OnMouseUp", RightClick);
         Assert.Equal("Toggle Scroll Bars ON", function.Text);

         stdApp.DisplayStatusError("Saved", "Disk Full");
         Assert.Equal("Saved", Find<Label>(stdApp, "L_STATUS").Text);
         Assert.Equal("Disk Full", Find<Label>(stdApp, "L_ERROR").Text);

         Find<Button>(stdApp, "B_SIZE").PerformClick();
         // A left mouse up after the click leaves the click's function text and clears the error
         // text set above.
         Raise(Find<Button>(stdApp, "B_SIZE"), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
         Assert.Equal("Save Form Location and Size", function.Text);
         Assert.Equal("", Find<Label>(stdApp, "L_ERROR").Text);
      }
   }

   [Fact]
   public void F1_Shows_The_Tooltip_Texts_Of_A_Control()
   {
      using (StdApp stdApp = Start(""))
      {
         Raise(Find<Button>(stdApp, "B_SIZE"), "OnHelpRequested", new HelpEventArgs(Point.Empty));
         // The help window is the newest owned form, and its only child is the label holding the
         // gathered tooltip texts.
         string help = stdApp.OwnedForms.Last().Controls[0].Text;
         Assert.Contains("Save Size and Location of Form", help);
         Assert.Contains("Different Sizes Can Be Saved", help);

         // The form itself carries texts from both toolTipBasicForm1 and toolTipBasicApp1.
         // Show_ContextHelp finds both by walking the fields of each class from StdApp up to Form.
         Raise(stdApp, "OnHelpRequested", new HelpEventArgs(Point.Empty));
         help = stdApp.OwnedForms.Last().Controls[0].Text;
         Assert.Contains("Basic Form", help);
         Assert.Contains("Basic App", help);
      }
   }

   [Fact]
   public void Command_Line_Is_Written_To_The_Journal()
   {
      using (StdApp stdApp = Start("", false))
      {
         // The arguments are joined with single spaces before they are journaled.
         stdApp.Process_Command_Line(new[] { "-config", "test" });
         Assert.Contains("-config test", JournalText());
      }
   }

   [Fact]
   public void Derived_Form_Rebuilds_Its_Controls()
   {
      using (DerivedApp derivedApp = Start<DerivedApp>(""))
      {
         derivedApp.Rebuild();
         // After the rebuild, exactly these five top-level controls are expected. The button still
         // saves afterward, so its handlers work on the new controls.
         Assert.Equal(new[] { "B_SIZE", "L_ERROR", "L_FUNCTION", "L_STATUS", "TW_SIZE" },
                      derivedApp.Controls.Cast<Control>().Select(c => c.Name).OrderBy(n => n));

         Find<Button>(derivedApp, "B_SIZE").PerformClick();
         Assert.Equal("Save Form Location and Size", Find<Label>(derivedApp, "L_FUNCTION").Text);
         Assert.NotEqual("", Ini("Display", "Form.Location"));
      }
   }
}
