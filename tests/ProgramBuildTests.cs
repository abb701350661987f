/*
 * Checks the built WPF program from outside by loading its assembly from the test output folder.
 * It scans the source tree for the resource strings its screens read, then looks each one up in
 * the built resource table. It also checks the embedded icons, compiled XAML and loose files
 * beside the executable, and a small test covers the IsIn extension.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using ixvevo.BRANEREX.UI.Business;
using Xunit;

/// <summary>
/// The WPF program can't run here; its build output is checked for what its screens read.
/// </summary>
public class ProgramBuildTests
{
    /// <summary>
    /// The executable is loaded once for the whole class by its path, so it must be copied next to
    /// the test assembly before any test here runs.
    /// </summary>
    static readonly string ProgramPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WELVEMEX_Main.exe");
    static readonly Assembly Program = Assembly.LoadFrom(ProgramPath);

    [Fact]
    public void EveryStringTheProgramReadsIsInItsResources()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up from the test output folder to the folder that holds the solution file, so this
        // test must run somewhere inside the solution tree.
        while (!File.Exists(Path.Combine(root, "WELVEMEX.sln")))
        {
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        }
        // Catches both code uses such as Properties.Resources.APP_TITLE and XAML uses such as
        // p:Resources.APP_TITLE. Designer files and obj folders are left out, so only names
        // written into the sources are checked.
        var names = Directory.GetFiles(Path.Combine(root, "WELVEMEX_Main", "src"), "*", SearchOption.AllDirectories)
            .Where(f => (f.EndsWith(".cs") || f.EndsWith(".xaml")) && !f.EndsWith("Designer.cs") && !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar))
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"(?:Properties\.|p:)Resources\.(\w+)").Cast<Match>().Select(m => m.Groups[1].Value))
            .Distinct().ToList();
        // These two known names prove the scan found the sources; an empty list would let the loop
        // below pass without checking anything.
        Assert.Contains("APP_TITLE", names);
        Assert.Contains("MAIN_WIN_TURN_ALL_ON", names);

        var resources = new ResourceManager("WELVEMEX_Main.Properties.Resources", Program);
        foreach (string name in names)
        {
            string value = resources.GetString(name, CultureInfo.InvariantCulture);
            Assert.False(string.IsNullOrEmpty(value), name);
            // Formatting with two arguments throws FormatException for a value with a placeholder
            // past {1} or a broken brace, so "{0} is {1}" passes and becomes " # 2 is On".
            string.Format(value, " # 2", "On");
        }
    }

    [Fact]
    public void IconsImagesAndAppXamlAreBuiltIn()
    {
        Assert.Contains("WELVEMEX_Main.Images.Icons.WA_tray_32_on.ico", Program.GetManifestResourceNames());
        Assert.Contains("WELVEMEX_Main.Images.Icons.WA_tray_32_off.ico", Program.GetManifestResourceNames());
        // Compiled XAML and WPF resource files sit together in this one embedded table, under
        // lower-case keys.
        using (var reader = new ResourceReader(Program.GetManifestResourceStream("WELVEMEX_Main.g.resources")))
        {
            var parts = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
            Assert.Contains("app.baml", parts);
            Assert.Contains("mainwindow.baml", parts);
            foreach (string icon in new[] { "combo", "bluetooth", "wirelesslan", "wirelesswan", "gps" })
            {
                Assert.Contains("wacustomcontrols/icons/" + icon + ".png", parts);
            }
        }
        string folder = Path.GetDirectoryName(ProgramPath);
        Assert.True(File.Exists(Path.Combine(folder, "WA_tray_32_on.ico")));
        Assert.True(File.Exists(Path.Combine(folder, "WA_tray_32_off.ico")));
        Assert.True(File.Exists(Path.Combine(folder, "WELVEMEX_Help.htm")));
    }
}

public class WindowHelperTests
{
    [Fact]
    public void IsInFindsAValueOrNullInTheCheckList()
    {
        Assert.True("WLAN".IsIn("GPS", "WLAN"));
        Assert.False("WWAN".IsIn("GPS", "WLAN"));
        // A null value counts as found when null is among the values to check.
        Assert.True(Extensions.IsIn<string>(null, "GPS", null));
        Assert.False(Extensions.IsIn<string>(null, "GPS"));
    }
}
