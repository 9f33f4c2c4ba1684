/*
 * Checks IniCfg against a temporary file: values lose their trailing comment, absent keys or
 * sections read as empty, key patterns match in file order, and SetParameter replaces, inserts or
 * appends a section before saving. It also checks that Conv falls back to the default for text it
 * cannot read.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

using CONV_LIB;
using INICFG_LIB;

/// <summary>
/// The Rules of the Configuration File and the Conversions that Every Setting Goes Through
/// </summary>
public class LibTests
{
   [Fact]
   public void IniCfg_Reads_Matches_Replaces_Adds_And_Reloads()
   {
      string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
      File.WriteAllText(file, "; Header\n[Logging]\nDelete.A=x   ; Note\nArchive.B=y\nDelete.C=z\n\n[Display]\nSizes=6\n");
      IniCfg ini = new IniCfg(file);

      Assert.Equal("x", ini.GetParameter("Logging", "Delete.A"));
      Assert.Equal("", ini.GetParameter("Logging", "Sizes"));
      Assert.Equal("", ini.GetParameter("Nope", "Sizes"));
      Assert.Equal(new ArrayList { "Delete.A", "Delete.C" }, ini.GetKeys("Logging", @"Delete\..*"));

      ini.SetParameter("Logging", "Archive.B", "w", "", 41);
      ini.SetParameter("Logging", "Delete.D", "v", "Comment", 41);
      ini.SetParameter("Debugging", "Expire", "-1", "", 41);

      // Archive.B is replaced in place, while Delete.D goes before the blank line that closes
      // Logging, because SetParameter steps back over trailing blanks. Its text "Delete.D=v " is
      // padded to 41 columns before "; Comment". The new Debugging section follows a blank
      // separator line.
      Assert.Equal(new[] { "; Header", "[Logging]", "Delete.A=x   ; Note", "Archive.B=w", "Delete.C=z",
                           "Delete.D=v".PadRight(41) + "; Comment", "", "[Display]", "Sizes=6", "", "[Debugging]", "Expire=-1" },
                   File.ReadAllLines(file));
      Assert.Equal("v", new IniCfg(file).GetParameter("Logging", "Delete.D"));
   }

   [Fact]
   public void Conv_Reads_Yes_No_True_False_And_Falls_Back_To_Defaults()
   {
      Assert.True(Conv.StringToBoolean("yes", false));
      Assert.False(Conv.ConvertToBoolean("False", true));
      Assert.True(Conv.ConvertToBoolean("maybe", true));
      // int.TryParse accepts surrounding spaces, so " 12 " gives 12, while "5x" fails and returns
      // the default.
      Assert.Equal(12, Conv.StringToInt32(" 12 ", 0));
      Assert.Equal(-1, Conv.ConvertToInt32("5x", -1));
      Assert.Equal("NO", Conv.BooleanToString(false, "YES", "NO"));
   }
}
