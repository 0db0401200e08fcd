/*
 * Runs the built example as its own process, with three button labels as input lines. It then
 * checks the drawn screen on standard output and the logged results on standard error. The
 * pattern's back-reference requires the second load to log exactly the text that the save logged.
 */
using System;
using System.Diagnostics;
using System.Text;
using Xunit;

/// <summary>
/// The start as a user runs it: the example with button labels on its input.
/// </summary>
public class StartTests {

    [Fact]
    public void LoadAfterSaveLogsTheSavedText() {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "Example.dll") {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardInputEncoding = new UTF8Encoding(false),
            StandardOutputEncoding = Encoding.UTF8,
        };
        using Process example = Process.Start(info);
        example.StandardInput.Write("ロード\nセーブ\nロード\n");
        example.StandardInput.Close();
        string screen = example.StandardOutput.ReadToEnd();
        string log = example.StandardError.ReadToEnd();
        example.WaitForExit();

        Assert.Contains("[サインアウト]", screen);
        Assert.Matches("^LOAD False:\\(No Data\\)\nSAVE True:(Time is .+)\nLOAD True:\\1\n$", log);
    }
}
