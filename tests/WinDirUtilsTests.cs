/*
 * Checks the three WinDirUtils members. The app data path is the LocalAppData variable's value, or
 * the unexpanded "%LocalAppData%" text when the variable is unset. The documents path equals the
 * framework's MyDocuments folder. Test writes each argument on its own line and returns them
 * bracketed. The assembly attribute stops every test in the assembly from running in parallel.
 */
using System;
using System.Globalization;
using System.IO;
using WindowsDirectoryUtils;
using Xunit;

// The report classes and these tests share process-wide state (static documents, the console,
// environment variables), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WinDirUtilsTests
{
    [Fact]
    public void LocalAppDataPathComesFromTheVariableOrStaysUnexpanded()
    {
        string saved = Environment.GetEnvironmentVariable("LocalAppData");
        try
        {
            Environment.SetEnvironmentVariable("LocalAppData", "/home/gauge/.local/share");
            Assert.Equal("/home/gauge/.local/share", new WinDirUtils().GetLocalAppDataPath());

            // Setting the variable to null removes it from this process.
            Environment.SetEnvironmentVariable("LocalAppData", null);
            Assert.Equal("%LocalAppData%", new WinDirUtils().GetLocalAppDataPath());
        }
        finally
        {
            Environment.SetEnvironmentVariable("LocalAppData", saved);
        }
    }

    [Fact]
    public void MyDocumentsPathIsTheUsersDocumentsFolder()
    {
        string path = new WinDirUtils().GetMyDocumentsPath();

        Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), path);
        // This rules out both sides being empty, which would let the first assert pass without
        // showing anything.
        Assert.NotEqual("", path);
    }

    [Fact]
    public void TestPrintsEachValueAndReturnsThemCombined()
    {
        TextWriter console = Console.Out;
        CultureInfo culture = CultureInfo.CurrentCulture;
        var output = new StringWriter();
        try
        {
            // Invariant culture makes 1.5 print with a point; a culture using a decimal comma
            // would change both the output and the result.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Console.SetOut(output);

            Assert.Equal("[ a, 5, 1.5]", new WinDirUtils().Test("a", 5, 1.5));
        }
        finally
        {
            Console.SetOut(console);
            CultureInfo.CurrentCulture = culture;
        }
        // The last, empty item comes from the newline written after 1.5.
        Assert.Equal(new[] { "a", "5", "1.5", "" }, output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
    }
}
