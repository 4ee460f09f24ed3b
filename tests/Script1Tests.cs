/*
 * Checks the compiled script class Script1 on its own and inside the example host. Each helper is
 * called directly with sample strings and numbers, and the exact text it returns is compared. The
 * last test runs the example program's entry point over a stylesheet and a data file and compares
 * the rendered HTML.
 */
using System.IO;
using System.Reflection;
using System.Xml.Xsl.CompiledQuery;
using Xunit;

public class Script1Tests
{
    private readonly Script1 script = new Script1();

    [Fact]
    public void PodzielStringiCutsLongWordsAndEscapesTags()
    {
        // With a width of 4, "abcdefghij" comes back as " abcd efgh ij ", "<b>" is escaped, and
        // "\n" becomes "<br/>". In the second case no word exceeds 10, so only the escaping and
        // the break apply.
        Assert.Equal(" abcd efgh ij  klm &lt;b&gt;<br/> line 2 ", script.PodzielStringi("abcdefghij klm <b>\nline2", 4.0));
        Assert.Equal("short words &lt;i&gt;<br/>x", script.PodzielStringi("short words <i>\nx", 10.0));
    }

    [Fact]
    public void PodzielStringiGivesEmptyAndNonStringValuesBack()
    {
        Assert.Equal("", script.PodzielStringi("", 10.0));
        // A double input is handed back as the same double, not turned into a string.
        Assert.Equal(12345.0, script.PodzielStringi(12345.0, 2.0));
    }

    [Fact]
    public void RemoveTagsAndInsertBreaks()
    {
        Assert.Equal("&lt;a href='x'&gt;b&lt;/a&gt;", script.removeTags("<a href='x'>b</a>"));
        Assert.Equal("a<br/>b<br/><br/>c", script.insertBreaks("a\nb\n\nc"));
    }

    [Fact]
    public void IntToStringGroupsDigitsByThree()
    {
        Assert.Equal("1 234 567", script.intToString(1234567.0));
        // Six digits come out with a leading space, while seven do not. A string argument is
        // returned unchanged.
        Assert.Equal(" 123 456", script.intToString(123456.0));
        Assert.Equal("12", script.intToString("12"));
    }

    [Fact]
    public void ExampleRendersThePreview()
    {
        StringWriter output = new StringWriter();
        // The example writes its result to Console.Out, so redirecting Console.Out lets the test
        // read the HTML.
        System.Console.SetOut(output);
        // Loads the host assembly by name and runs it with the two file names as args. Both files
        // must be found relative to the test's working directory.
        Assembly.Load("Example").EntryPoint.Invoke(null, new object[] { new[] { "podglad.xsl", "dane.xml" } });
        Assert.Equal("<html><body><table><tr><td> Konstantyn opolitańcz ykowianecz ka  z &lt;Warszawy&gt;</td><td>1 234 567</td>"
            + "<td>Pierwsza linia<br/>druga &lt;i&gt;linia&lt;/i&gt;</td></tr><tr><td></td><td> 950</td><td></td></tr></table></body></html>",
            output.ToString());
    }
}
