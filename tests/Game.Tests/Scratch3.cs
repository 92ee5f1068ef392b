using System;
using System.IO;
using Xunit;
using Xunit.Abstractions;
using GMSceneManager;
public class Scratch3
{
    readonly ITestOutputHelper o;
    public Scratch3(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Explore()
    {
        var sw = new StringWriter(); var old = Console.Out; Console.SetOut(sw); Console.SetError(sw);
        try {
        Play.Boot();
        Play.Run(1);
        File.WriteAllText("/tmp/h3/screen.txt", Play.Screen());
        } finally { Console.SetOut(old); File.WriteAllText("/tmp/h3/log.txt", sw.ToString()); }
    }
}
